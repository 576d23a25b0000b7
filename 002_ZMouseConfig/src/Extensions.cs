namespace ZMouseConfig
{
    /// <summary>
    /// Extension helpers for turning flags into the single bytes used in device data and back
    /// again.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// Convert a boolean to a byte, where true=1, and false=0
        /// </summary>
        /// <param name="val">The boolean to convert to a byte</param>
        /// <returns>1 if val is true, 0 otherwise</returns>
        internal static byte ByteVal(this bool val)
        {
            // Only 0 and 1 are ever produced, so ToBool(ByteVal(x)) always gives back x.
            return (byte)(val ? 1 : 0);
        }

        /// <summary>
        /// Convert a byte to a boolean, where 0=false, and otherwise=true
        /// </summary>
        /// <param name="val">The byte to convert to a bool</param>
        /// <returns>True if val is not equal to 0, false otherwise</returns>
        internal static bool ToBool(this byte val)
        {
            // Any non-zero byte counts as true, so 2 or 255 read back as true and ByteVal then
            // writes them out as 1.
            return val != 0;
        }
    }


}
