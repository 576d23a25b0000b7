/*
 * Describes a gamepad trigger driven by one or two percentage ranges, plus a mirrored option held
 * in a private RangeOptions object. RangeOptions builds the first parameter byte from the range
 * count, and each range's bytes follow in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class XboxTriggerOutputActionItem : OutputActionItem
    {
        public IList<PercentageRange> Ranges { get; } = new List<PercentageRange>();

        private RangeOptions RangeOptions { get; } = new RangeOptions();

        public bool Mirrored
        {
            get
            {
                return RangeOptions.Mirrored;
            }
            set
            {
                RangeOptions.Mirrored = value;
            }
        }

        public override DataType DataType => DataType.OneRangeAndRangeInstance;

        public override OutputActionTypeId TypeId => OutputActionTypeId.XboxTrigger;

        public override IEnumerable<byte> Parameters => new[] { RangeOptions.GetByteValue((byte)Ranges.Count) }.Concat(Ranges.SelectMany(r => r.GetBytes()));

        /// <summary>
        /// Mirrored requires exactly one range; otherwise one or two ranges are allowed, so an
        /// empty list always fails.
        /// </summary>
        public override bool IsValid => Ranges.All(r => r.IsValid) && Ranges.Count <= Constants.OutputRangesMax && (RangeOptions.Mirrored && Ranges.Count == 1 || !RangeOptions.Mirrored && Ranges.Count >= 1);
    }
}
