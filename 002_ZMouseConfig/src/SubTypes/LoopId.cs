/*
 * Identifies a mapping and an action index, either of which may be unset, and encodes them as
 * three bytes.
 */
using System;
using System.Linq;

namespace ZMouseConfig.SubTypes
{
    public class LoopId
    {
        public UInt16? MappingId { get; set; }
        public Byte? ActionIndex { get; set; }

        public Byte[] GetBytes()
        {
            // A null part becomes all-ones. For example, MappingId 5 with ActionIndex null gives
            // 05 00 FF, since BitConverter uses the machine byte order, little-endian here.
            var m = MappingId != null ? BitConverter.GetBytes(MappingId.Value) : BitConverter.GetBytes((UInt16)0xFFFF);
            var a = new[] { ActionIndex != null ? (Byte)ActionIndex : (Byte)0xFF };
            return m.Concat(a).ToArray();
        }

        public override string ToString()
        {
            if (MappingId == null)
                return "All";
            return $"{MappingId}.{ActionIndex}";
        }
    }
}
