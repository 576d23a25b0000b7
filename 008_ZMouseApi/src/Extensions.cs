/*
 * Converts between bool and byte flags: true becomes 1, and any nonzero byte reads as true.
 */
namespace ZMouseApi
{
    internal static class Extensions
    {
        internal static byte ByteVal( this bool val )
        {
            return val ? (byte)1 : (byte)0;
        }

        internal static bool ToBool( this byte val )
        {
            return val != 0;
        }
    }
}
