/*
 * Holds a start and end angle in tenths of a degree, valid when both are within range and start is
 * below end, and packs them into three bytes.
 */
using System;

namespace ZMouseConfig.SubTypes
{
    public class AngleRange
    {
        public UInt16 StartDegreeTenths { get; set; }
        public UInt16 EndDegreeTenths { get; set; }

        public bool IsValid => Util.ValidateDegreeTenths(StartDegreeTenths) && Util.ValidateDegreeTenths(EndDegreeTenths) && StartDegreeTenths < EndDegreeTenths;

        public System.Collections.Generic.IEnumerable<Byte> GetBytes()
        {
            return Util.PackTwo12BitsToThreeBytes(StartDegreeTenths, EndDegreeTenths);
        }
    }
}
