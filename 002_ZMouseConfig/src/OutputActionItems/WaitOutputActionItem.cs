/*
 * Waits for TimeToWaitms, serialized as the uint's four bytes in the platform's byte order, which
 * is little-endian on x86.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class WaitOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.Wait;
        public uint TimeToWaitms { get; set; }
        public override IEnumerable<byte> Parameters => BitConverter.GetBytes(TimeToWaitms);
    }
}
