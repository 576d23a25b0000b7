/*
 * Serializes a DPI selection as two bytes: the SelectionType value, then Value.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class DpiSelectOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.DPISelect;
        public SelectionType SelectionType { get; set; } = SelectionType.Set;
        public byte Value { get; set; } = 0xF;

        public override IEnumerable<byte> Parameters => new[] { (byte) SelectionType, Value };

        /// <summary>
        /// Only SelectionType is checked here; any Value byte passes, including the default.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(SelectionType), SelectionType);
    }
}
