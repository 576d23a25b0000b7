using System.Text;

namespace ZMouseApi.Reports
{
    public class SystemInformation
    {
        public byte SystemInformationVersion => Bytes[1];
        public byte HardwareVariant => Bytes[2];
        public byte HardwareVariantVersion => Bytes[3];
        public byte FirmwareReleaseNumberMinor => Bytes[4];
        public byte FirmwareReleaseNumberMajor => Bytes[5];

        public string FirmwareBuildId => Encoding.ASCII.GetString(Bytes, 6, 16);

        public byte[] Bytes { get; }

        public SystemInformation()
        {
            Bytes = new byte[22];
            Bytes[0] = (byte)ZeeReportId.SystemInformation;
        }
    }
}
