/*
 * Targets a profile and sub-profile by index, encoding each as one byte in which null becomes
 * 0xFF. ProfileName is not encoded.
 */
using System;

namespace ZMouseConfig.SubTypes
{
    public class ProfileJumpId
    {
        public const Byte SelectNoProfileIndex = 0xff;

        public string ProfileName { get; set; }

        public Byte? ProfileIndex { get; set; }
        public Byte? SubProfileIndex { get; set; }

        public Byte[] GetBytes()
        {
            return new[] { ProfileIndex ?? SelectNoProfileIndex, SubProfileIndex ?? SelectNoProfileIndex };
        }
    }
}
