/*
 * Packs pairs of 12-bit values into three bytes and range-checks tenths of a percent and of a
 * degree against Constants.
 */
using System;
using System.Collections.Generic;

namespace ZMouseConfig
{
    public static class Util
    {
        /// <summary>
        /// Value bits above 12 are dropped. For example, 0x123 and 0x456 give 23, 16, 45, since the
        /// low nibble of the second value fills the middle byte.
        /// </summary>
        public static IEnumerable<Byte> PackTwo12BitsToThreeBytes(UInt16 value1, UInt16 value2)
        {
            yield return (Byte)(value1 & 0x00ff);
            yield return (Byte)((value1 & 0x0f00) >> 4 | (value2 & 0x000f));
            yield return (Byte)((value2 & 0x0ff0) >> 4);
        }

        public static bool ValidatePercentageTenths(UInt16 value)
        {
            return value <= Constants.PercentageRangeMaximum;
        }

        public static bool ValidateDegreeTenths(UInt16 value)
        {
            return value <= Constants.DegreeRangeMaximum;
        }
    }
}
