using System;

namespace ZMouseApi.Reports
{
    public class UserInputA
    {
        internal byte[] Bytes { get; }
        public sbyte ScrollWheel => (sbyte)Bytes[3];
        public short XMovement => BitConverter.ToInt16(Bytes, 4);
        public short YMovement => BitConverter.ToInt16(Bytes, 6);
        public ushort ForceLeft => BitConverter.ToUInt16(Bytes, 8);
        public ushort ForceRight => BitConverter.ToUInt16(Bytes, 10);

        internal UserInputA(byte[] bytes)
        {
            Bytes = bytes;
        }

        public bool ButtonDown(int buttonNumber)
        {
            return (BitConverter.ToUInt16(Bytes, 1) & (1 << (buttonNumber-1))) != 0;
        }
    }
}
