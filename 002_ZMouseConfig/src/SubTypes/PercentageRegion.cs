/*
 * Pairs an entry range with an exit range that must enclose it, and serialises them as two packed
 * pairs, entry first, then exit.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZMouseConfig.SubTypes
{
    public class PercentageRegion
    {
        public ushort EntryStartPercentageTenths { get; set; }
        public ushort EntryEndPercentageTenths{ get; set; }
        public ushort ExitStartPercentageTenths { get; set; }
        public ushort ExitEndPercentageTenths { get; set; }
        public bool IsValid
        {
            get
            {
                // Entry start must be strictly below entry end, and the exit range must start no
                // later and end no earlier. With values Util accepts, entry 300–700 and exit
                // 250–750 passes, while exit start 350 fails. Exit start below exit end then
                // follows.
                return Util.ValidatePercentageTenths(EntryStartPercentageTenths)
                       && Util.ValidatePercentageTenths(EntryEndPercentageTenths)
                       && Util.ValidatePercentageTenths(ExitStartPercentageTenths)
                       && Util.ValidatePercentageTenths(ExitEndPercentageTenths)
                       && EntryStartPercentageTenths < EntryEndPercentageTenths
                       && ExitStartPercentageTenths <= EntryStartPercentageTenths
                       && ExitEndPercentageTenths >= EntryEndPercentageTenths;
            }
        }

        public IEnumerable<byte> GetBytes()
        {
            return Util.PackTwo12BitsToThreeBytes(EntryStartPercentageTenths, EntryEndPercentageTenths)
                .Concat(Util.PackTwo12BitsToThreeBytes(ExitStartPercentageTenths, ExitEndPercentageTenths));
        }

    }
}
