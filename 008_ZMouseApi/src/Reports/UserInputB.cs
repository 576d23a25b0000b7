using System;

namespace ZMouseApi.Reports
{
    public class UserInputB
    {
        internal byte[] Bytes { get; }
        public short GyroX => BitConverter.ToInt16(Bytes, 1);
        public short GyroY => BitConverter.ToInt16(Bytes, 3);
        public short GyroZ => BitConverter.ToInt16(Bytes, 5);
        public short AccelX => BitConverter.ToInt16(Bytes, 7);
        public short AccelY => BitConverter.ToInt16(Bytes, 9);
        public short AccelZ => BitConverter.ToInt16(Bytes, 11);
        public short Roll => BitConverter.ToInt16(Bytes, 29);
        public short Pitch => BitConverter.ToInt16(Bytes, 31);
        public short Yaw => BitConverter.ToInt16(Bytes, 33);
        public ushort Time => BitConverter.ToUInt16(Bytes, 35);

        internal UserInputB(byte[] bytes)
        {
            Bytes = bytes;
        }
    }
}
