/*
 * Represents a trigger action that sends one byte, the signed scroll multiplier.
 */
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class ScrollConfigureOutputActionItem : OutputActionItem
    {
        public sbyte Multiplier { get; set; } = 1;
        

        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.ScrollConfigure;

        /// <summary>
        /// The cast keeps the bit pattern, so a multiplier of -1 is sent as 255.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] {(byte) Multiplier};

       
    }
}
