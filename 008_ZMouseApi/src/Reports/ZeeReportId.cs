using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZMouseApi.Reports
{
    public enum ZeeReportId : byte
    {
        SystemInformation = 1,
        SystemEvent = 10,
        DebugLogging = 11,
        UserInputA = 20,
        UserInputB = 23,

        GeneralControlInput = 40,
        GeneralControlOutput = 41,
        GeneralControlFeature = 42
    }

    public class DebugLogging
    {
        public byte LogDataLength => Bytes[1];
        internal byte[] Bytes { get; }

        public IEnumerable<byte> RawLogData => Bytes.Skip(2).Take(LogDataLength);

        public string LogDataAsString => Encoding.ASCII.GetString(RawLogData.ToArray());


        internal DebugLogging(byte[] bytes)
        {
            Bytes = bytes;
        }
    }

    public enum SystemEventTypeId : byte
    {
        ProfileSelectRequest = 50,
        ProfileJumpRequest = 52,
        CurrentProfileChange = 60
    }


    public class SystemEvent
    {
        internal byte[] Bytes { get; }
        public SystemEventTypeId Type => (SystemEventTypeId) Bytes[1];

        internal SystemEvent(byte[] bytes)
        {
            Bytes = bytes;
        }
    }
}

namespace ZMouseApi
{
    public enum CommandPacketType : byte
    {
        Command = 1,
        Response = 2,
        Continue = 3,
    }
}
