/*
 * Describes pointer movement on one or both axes. The axis choice decides the data type, and the
 * parameters pack the axis, both counts and the pointer option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class MousePointerOutputActionItem : OutputActionItem
    {
       
        public PointerAxis Axis { get; set; } = PointerAxis.Both;

        public PointerOption PointerOption { get; set; } = PointerOption.RelativeCalibrated;

        public Int16 XCount { get; set; } = 1;

        public Int16 YCount { get; set; } = 1;

        /// <summary>
        /// A single axis needs one count; Both needs two.
        /// </summary>
        public override DataType DataType => Axis != PointerAxis.Both ? DataType.OneCount : DataType.TwoCount;

        public override OutputActionTypeId TypeId => OutputActionTypeId.MousePointer;

        /// <summary>
        /// Six bytes: axis, XCount as two bytes, YCount as two bytes, option, with counts in
        /// BitConverter's machine byte order; both counts are sent even for a single axis.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] {(byte) Axis}
            .Concat(BitConverter.GetBytes(XCount)
                .Concat(BitConverter.GetBytes(YCount)))
            .Concat(new[] {(byte) PointerOption});

        public override bool IsValid => Enum.IsDefined(typeof(PointerAxis), Axis);
    }
}
