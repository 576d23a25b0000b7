/*
 * Represents a trigger action whose only parameter is a single system code byte; it adds no range
 * check and does not override IsValid.
 */
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class SystemOutputActionItem : OutputActionItem
    {
        

        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.SystemKeyPress;
        public byte SystemCode { get; set; }

        public override IEnumerable<byte> Parameters => new[] {SystemCode};
    }
}
