/*
 * Describes a ClickConfigure trigger action whose only setting is DoubleClickSpeed5ms, so
 * Parameters always yields exactly one byte holding that value.
 */
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class ClickConfigureOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.ClickConfigure;

        public byte DoubleClickSpeed5ms { get; set; }

        public override IEnumerable<byte> Parameters => new[] { DoubleClickSpeed5ms };
    }
}
