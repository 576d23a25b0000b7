/*
 * Builds one option byte: the range count masked to its low four bits and shifted left one, ORed
 * with Mirrored's ByteVal. For example, count 0x13 keeps 3, which becomes 6.
 */
namespace ZMouseConfig.SubTypes
{
    public class RangeOptions
    {
        public const byte RangeCountByteMask = 0x0F; 
        public bool Mirrored { get; set; } = true;

        public byte GetByteValue(byte rangeCount)
        {
            return (byte)((rangeCount & RangeCountByteMask) << 1 | Mirrored.ByteVal());
        }

    }
}
