/*
 * Describes an entry angle range nested inside a wider exit range, both in tenths of a degree, and
 * encodes it as six bytes.
 */
using System;
using System.Linq;

namespace ZMouseConfig.SubTypes
{
    public class AngleRegion
    {
        public UInt16 EntryStartDegreeTenths { get; set; }
        public UInt16 EntryEndDegreeTenths { get; set; }
        public UInt16 ExitStartDegreeTenths { get; set; }
        public UInt16 ExitEndDegreeTenths { get; set; }

        /// <summary>
        /// The exit range must enclose the entry range. For example, entry 100–200 with exit 50–250
        /// is valid, but exit 120–250 is not, since 120 &gt; 100.
        /// </summary>
        public bool IsValid => Util.ValidateDegreeTenths(EntryStartDegreeTenths) &&
                               Util.ValidateDegreeTenths(EntryEndDegreeTenths) &&
                               Util.ValidateDegreeTenths(ExitStartDegreeTenths) &&
                               Util.ValidateDegreeTenths(ExitEndDegreeTenths) &&
                               EntryStartDegreeTenths < EntryEndDegreeTenths &&
                               ExitStartDegreeTenths <= EntryStartDegreeTenths &&
                               ExitEndDegreeTenths >= EntryEndDegreeTenths;

        public System.Collections.Generic.IEnumerable<Byte> GetBytes()
        {
            // The first three bytes hold the entry pair and the next three the exit pair, each
            // packed as two 12-bit values.
            return Util.PackTwo12BitsToThreeBytes(EntryStartDegreeTenths, EntryEndDegreeTenths).Concat(Util.PackTwo12BitsToThreeBytes(ExitStartDegreeTenths, ExitEndDegreeTenths));
        }
    }
}
