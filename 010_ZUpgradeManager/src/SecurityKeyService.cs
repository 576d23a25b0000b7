using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaRex.Client;
using TormeVex.Common.DeviceRegistryService.QueryResults;
using TormeVex.Common.DeviceRegistryService.StatusCodes;

namespace ZUpgradeManager
{
    /// <summary>
    /// Class for retrieving unlock key for Z bootloader through the device service
    /// </summary>
    public class SecurityKeyService
    {
        /// <summary>
        /// Environment variable that, when set, replaces the device service URL (e.g. http://127.0.0.1:5080)
        /// </summary>
        public const string DeviceServiceUrlVariable = "ZMOUSE_DEVICE_SERVICE_URL";

        /// <summary>
        /// Holds results returned from GetSecurityInfoFromServer calls
        /// </summary>
        public Dictionary<ulong,SecurityInfo> SecurityInfoBySerialNumber { get; }

        public byte[] MostRecentUnlockKeyRetrieved { get; protected set; }

        /// <summary>
        /// Construct instance
        /// </summary>
        public SecurityKeyService()
        {
            SecurityInfoBySerialNumber = new Dictionary<ulong, SecurityInfo>();
        }

        /// <summary>
        /// Query device security info from the server
        /// </summary>
        /// <param name="uniqueId">Unique Identifier for the target hardware</param>
        /// <param name="serialNumber">Serial Number for target hardware</param>
        public async Task<UpgradeResult> GetSecurityInfoFromServer(byte[] uniqueId, byte[] serialNumber)
        {
            var client = new DeviceServiceClient(System.Environment.GetEnvironmentVariable(DeviceServiceUrlVariable) ?? "https://devices.example/api");

            var deviceIdentifier = new DeviceIdentifier { DeviceType = DeviceTypeEnum.Mouse, UniqueId = uniqueId, SerialNumber = serialNumber };

            var result = await client.GetMouseInformationAsync(deviceIdentifier);

            if (!result.Success)
            {
                return UpgradeResult.FailureContactingServer(result.NetworkExceptionOccured, System.Enum.GetName(typeof(System.Net.HttpStatusCode), result.ResultCode));
            }

            if (result.QueryResult.DeviceLockKey == null || result.QueryResult.DeviceLockKey.Length == 0)
            {
                return UpgradeResult.FailureUnknownMouse;
            }

            var securityInfo = new SecurityInfo(
                result.QueryResult.DeviceSerialNumber.Select(i => (byte)i).ToArray(),
                result.QueryResult.DeviceLockKey.Select(i => (byte)i).ToArray(),
                result.QueryResult.DeviceUniqueId.Select(i => (byte)i).ToArray());

            SecurityInfoBySerialNumber[securityInfo.SerialNumberAsUint64] = securityInfo;

            MostRecentUnlockKeyRetrieved = securityInfo.SecurityKey;

            return UpgradeResult.Success;
        }
    }
}
