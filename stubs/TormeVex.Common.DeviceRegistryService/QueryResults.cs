// Stand-in for TormeVex.Common.DeviceRegistryService.QueryResults (not served): the request and
// result types that the device service client (004) sends and reads, with only the members used.
using TormeVex.Common.DeviceRegistryService.StatusCodes;

namespace TormeVex.Common.DeviceRegistryService.QueryResults
{
    public class DeviceIdentifier
    {
        public DeviceTypeEnum DeviceType { get; set; }
        public byte[] UniqueId { get; set; }
        public byte[] SerialNumber { get; set; }
    }

    public class DeviceRegisterQueryResult
    {
        public int[] DeviceSerialNumber { get; set; }
        public int[] DeviceUniqueId { get; set; }
        public int[] DeviceLockKey { get; set; }
    }

    public class DriverQueryResult
    {
        public string DriverVersion { get; set; }
        public string DownloadUrl { get; set; }
    }
}
