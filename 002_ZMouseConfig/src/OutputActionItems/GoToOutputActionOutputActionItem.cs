/*
 * Serializes a jump to the action at Index with a repeat count. Index is followed by LoopCount's
 * two bytes in the platform's byte order, giving three bytes in all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class GoToOutputActionOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.GoToActionNumber;
        public byte Index { get; set; }
        public ushort LoopCount { get; set; }

        public override IEnumerable<byte> Parameters => new[] { Index }.Concat(BitConverter.GetBytes(LoopCount));
    }
}
