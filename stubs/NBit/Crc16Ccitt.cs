// Stand-in for NBit.Crc.Crc16Ccitt (NBit is not served here), written from its caller in 002
// (UserConfiguration.GetBytes): CRC-16/CCITT with polynomial 0x1021 and initial value 0xFFFF,
// computed by the served SabreTools.Hashing package (its CRC16_IBM3740).
using System;
using SabreTools.Hashing;

namespace NBit.Crc
{
    public static class Crc16Ccitt
    {
        public static ushort Compute(byte[] bytes)
        {
            return BitConverter.ToUInt16(HashTool.GetByteArrayHashArray(bytes, HashType.CRC16_IBM3740), 0);
        }
    }
}
