/*
 * Holds X and Y DPI bytes, defaulting to 1, and is valid only when both lie within the DPI limits
 * in Constants.
 */
using System;

namespace ZMouseConfig.SubTypes
{
    public class DpiValue
    {
        public Byte XDpi { get; set; } = 1;
        public Byte YDpi { get; set; } = 1;
        public bool IsValid => XDpi >= Constants.DpiMin && XDpi <= Constants.DpiMax && YDpi >= Constants.DpiMin && YDpi <= Constants.DpiMax;
    }
}
