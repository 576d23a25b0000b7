/*
 * Holds a start and end value in tenths. It is valid when Util accepts each value and start is
 * strictly below end, so equal values fail. The pair is serialised through Util's three-byte
 * packing, start first.
 */
using System.Collections.Generic;

namespace ZMouseConfig.SubTypes
{
    public class PercentageRange
    {
        public ushort StartPercentageTenths { get; set; }
        public ushort EndPercentageTenths { get; set; }
        public bool IsValid
        {
            get
            {
                return Util.ValidatePercentageTenths(StartPercentageTenths)
                    && Util.ValidatePercentageTenths(EndPercentageTenths)
                    && StartPercentageTenths < EndPercentageTenths;
            }
        }

        public IEnumerable<byte> GetBytes()
        {
            return Util.PackTwo12BitsToThreeBytes(StartPercentageTenths, EndPercentageTenths);
        }
    }
}
