/*
 * Describes a stick axis driven by up to two percentage ranges; its parameters are the axis byte,
 * the range count, then each range's own bytes in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class XboxStickOutputActionItem : OutputActionItem
    {
        public IList<PercentageRange> Ranges { get; } = new List<PercentageRange>();

        public GamepadStickAxis Axis { get; set; }

        public override DataType DataType => DataType.OneRangeAndRangeInstance;

        public override OutputActionTypeId TypeId => OutputActionTypeId.XboxStick;

        public override IEnumerable<byte> Parameters => new[] { (byte)Axis, (byte)Ranges.Count }.Concat(Ranges.SelectMany(r => r.GetBytes()));

        /// <summary>
        /// An empty range list passes, while three or more ranges fail even when each range is
        /// valid.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(GamepadStickAxis), Axis) && Ranges.All(r => r.IsValid) && Ranges.Count <= Constants.OutputRangesMax;
    }
}
