using System.Collections.Generic;
using System.Linq;

namespace ZMouseApi.Reports
{
    public class GeneralControlResponse
    {
        public byte[] Bytes { get; }
        public CommandPacketType PacketType => (CommandPacketType) Bytes[1];
        public Results.GeneralControlResult ResponseId => (Results.GeneralControlResult) Bytes[2];
        public byte SequenceNumber => Bytes[3];
        public byte PayloadDataLength => (byte) (Bytes[4] & 0x3F);
        public bool StartFlag => (Bytes[4] & (byte) GeneralControlCommand.CommandFlags.Start) != 0;
        public bool MoreFlag => (Bytes[4] & (byte) GeneralControlCommand.CommandFlags.More) != 0;

        private GeneralControlResponse(byte[] bytes)
        {
            Bytes = bytes;
        }

        public IEnumerable<byte> PayloadData()
        {
            return Bytes.Skip(5).Take(PayloadDataLength);
        }

        public static GeneralControlResponse Create(byte[] bytes)
        {
            return new GeneralControlResponse(bytes);
        }
    }
}
