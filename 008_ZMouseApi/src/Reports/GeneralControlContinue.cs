namespace ZMouseApi.Reports
{
    public class GeneralControlContinue : IPacket
    {
        private GeneralControlContinue()
        {
        }

        public byte[] GetPacketBytes()
        {
            return Bytes;
        }

        private static readonly byte[] Bytes =
        {
            (byte) ZeeReportId.GeneralControlOutput,
            (byte) CommandPacketType.Continue
        };

        private static readonly GeneralControlContinue Instance = new GeneralControlContinue();

        public static GeneralControlContinue Create()
        {
            return Instance;
        }
    }
}
