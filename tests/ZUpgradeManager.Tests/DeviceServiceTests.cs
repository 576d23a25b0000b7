/*
 * Integration tests that run the device service client, the security key service and the upgrade
 * manager against a device registry server started for each test. The server's address is
 * published through an environment variable. The constructor sets that variable, and Dispose
 * clears it and stops the server, so a test that overwrites it leaves nothing behind. The tests
 * cover mouse lookup, driver release channels with access tokens, unknown devices and unreachable
 * servers. They also cover a full firmware upgrade with progress events and the rule that only one
 * upgrade runs at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DeviceRegistryService;
using JallaRex.Client;
using TormeVex.Common.DeviceRegistryService.QueryResults;
using TormeVex.Common.DeviceRegistryService.StatusCodes;
using Xunit;

namespace ZUpgradeManager.Tests
{
    /// <summary>
    /// Runs 004 and 010 against the device registry stand-in and the bootloader stand-in, whose one
    /// simulated device (serial ZM0000042, secured with the key in devices.json) all tests share,
    /// as they share the ZMOUSE_DEVICE_SERVICE_URL setting.
    /// </summary>
    [Collection("Bootloader")]
    public class DeviceServiceTests : IDisposable
    {
        private static readonly byte[] Serial = Encoding.ASCII.GetBytes("ZM0000042");
        /// <summary>
        /// These identifiers and this key must match the simulated device in the server's data
        /// file, since the tests expect the service to return exactly this key.
        /// </summary>
        private static readonly byte[] UniqueId = { 0, 0, 0, 0, 0x5A, 0x4D, 0x00, 0x42 };
        private static readonly byte[] Key = { 0x3A, 0x5C, 0x91, 0x07, 0xE4, 0x2B, 0x6D, 0xF0 };

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// server started from the default data file.
        /// </summary>
        private readonly DeviceRegistryServer _server = new DeviceRegistryServer(DeviceRegistryServer.DefaultDataFile);

        public DeviceServiceTests()
        {
            // SecurityKeyService and ZUpgradeManager are constructed without a URL, so they find
            // the server through this variable.
            Environment.SetEnvironmentVariable(SecurityKeyService.DeviceServiceUrlVariable, _server.Url);
        }

        public void Dispose()
        {
            // Clearing the variable stops a later test from using this disposed server, or the
            // dead address that some tests set.
            Environment.SetEnvironmentVariable(SecurityKeyService.DeviceServiceUrlVariable, null);
            _server.Dispose();
        }

        /// <summary>
        /// Returns the address of a server that is disposed before the caller uses it, giving a URL
        /// that is expected to fail so network errors can be tested.
        /// </summary>
        private static string DeadUrl()
        {
            using (var server = new DeviceRegistryServer(DeviceRegistryServer.DefaultDataFile))
            {
                return server.Url;
            }
        }

        [Fact]
        public async Task ClientGetsMouseInformationAndLatestDriverAndReportsNetworkFailure()
        {
            var client = new DeviceServiceClient(_server.Url);
            var mouse = await client.GetMouseInformationAsync(new DeviceIdentifier { DeviceType = DeviceTypeEnum.Mouse, UniqueId = UniqueId, SerialNumber = Serial });
            Assert.True(mouse.Success);
            // The lock key comes back as wider integers, so each element is narrowed to a byte
            // before the comparison.
            Assert.Equal(Key, mouse.QueryResult.DeviceLockKey.Select(i => (byte)i));

            var release = await client.GetLatestDriverInformationAsync(DeviceTypeEnum.TelbedexOne, PlatformTypeEnum.Windows, ReleaseChannelEnum.Release);
            Assert.True(release.Success);
            Assert.Equal("1.1.0", release.QueryResult.DriverVersion);
            // The beta channel needs a token. The same token is refused for alpha with 403
            // Forbidden, which shows that tokens are checked per channel.
            var beta = await client.GetLatestDriverInformationAsync(DeviceTypeEnum.TelbedexOne, PlatformTypeEnum.Windows, ReleaseChannelEnum.Beta, "beta-token");
            Assert.Equal("1.2.0", beta.QueryResult.DriverVersion);
            var wrongToken = await client.GetLatestDriverInformationAsync(DeviceTypeEnum.TelbedexOne, PlatformTypeEnum.Windows, ReleaseChannelEnum.Alpha, "beta-token");
            Assert.False(wrongToken.Success);
            Assert.Equal(HttpStatusCode.Forbidden, wrongToken.ResultCode);

            // Against a dead address the call returns an unsuccessful result flagged as a network
            // exception instead of throwing.
            var offline = await new DeviceServiceClient(DeadUrl()).GetLatestDriverInformationAsync(DeviceTypeEnum.TelbedexOne, PlatformTypeEnum.Windows);
            Assert.False(offline.Success);
            Assert.True(offline.NetworkExceptionOccured);
        }

        [Fact]
        public async Task KeyServiceGetsTheKeyOfAKnownMouseOnly()
        {
            var keyService = new SecurityKeyService();
            var known = await keyService.GetSecurityInfoFromServer(UniqueId, Serial);
            Assert.True(known.Succeeded);
            // A successful lookup records the key both as the most recent key and in the cache
            // indexed by the serial converted to a 64-bit integer.
            Assert.Equal(Key, keyService.MostRecentUnlockKeyRetrieved);
            Assert.Equal(Key, keyService.SecurityInfoBySerialNumber[SecurityInfo.ConvertSerialNumberToUint64(Serial)].SecurityKey);

            // An unknown serial is reported as FailedToContactServer with NotFound in the message.
            // The second identifier and serial pair gives the FailureUnknownMouse code instead.
            var unknown = await keyService.GetSecurityInfoFromServer(UniqueId, Encoding.ASCII.GetBytes("ZM0000043"));
            Assert.Equal("FailedToContactServer", unknown.ResultString);
            Assert.Contains("NotFound", unknown.Message);
            var keyless = await keyService.GetSecurityInfoFromServer(new byte[] { 0, 0, 0, 0, 0x5A, 0x4D, 0x00, 0x99 }, Encoding.ASCII.GetBytes("ZM0000099"));
            Assert.Equal(UpgradeResult.FailureUnknownMouse.ResultCode, keyless.ResultCode);
            // Failed lookups leave MostRecentUnlockKeyRetrieved at the key from the last
            // successful lookup.
            Assert.Equal(Key, keyService.MostRecentUnlockKeyRetrieved);
        }

        [Fact]
        public async Task UpgradeUnlocksWithTheServiceKeyAndFlashesWithProgress()
        {
            var manager = new ZUpgradeManager();
            var progress = new List<CaldeRel.FirmwareUpdateProgressEventArgs>();
            manager.FirmwareProgress += (s, e) => progress.Add(e);

            var result = await manager.UpgradeZMouse(Path.Combine(AppContext.BaseDirectory, "firmware.hex"), TimeSpan.FromSeconds(5));

            Assert.True(result.Succeeded, result.Message);
            // The first progress event is the wait for the bootloader and the last is flashing at
            // 100 percent, so events arrive in upgrade order.
            Assert.Equal(CaldeRel.FirmwareUpgradeState.WaitingForBootloader, progress.First().State);
            Assert.Equal(100, progress.Last().Percentage);
            Assert.Equal(CaldeRel.FirmwareUpgradeState.UpdatingFirmwareFlash, progress.Last().State);
        }

        [Fact]
        public async Task UpgradeFailsWithoutTheServiceOrWithABadFileAndRunsOneAtATime()
        {
            var firmware = Path.Combine(AppContext.BaseDirectory, "firmware.hex");
            var badFirmware = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // This hex file holds only an end-of-file record, so it has no data to flash and
            // installation must fail.
            File.WriteAllText(badFirmware, ":00000001FF\r\n");

            // The first upgrade is started but not awaited, so the second starts while it runs.
            // The second must be refused with UpgradeAlreadyInProgress even though it comes from a
            // separate manager instance.
            var first = new ZUpgradeManager().UpgradeZMouse(badFirmware, TimeSpan.FromSeconds(5));
            var second = await new ZUpgradeManager().UpgradeZMouse(firmware, TimeSpan.FromSeconds(5));
            Assert.Equal(UpgradeResult.UpgradeAlreadyInProgress().ResultCode, second.ResultCode);
            Assert.Equal(UpgradeResult.FailureInstallingFirmware(null).ResultCode, (await first).ResultCode);

            // Pointing the variable at a dead server makes the upgrade fail with
            // FailedToContactServer; Dispose resets the variable afterwards.
            Environment.SetEnvironmentVariable(SecurityKeyService.DeviceServiceUrlVariable, DeadUrl());
            var offline = await new ZUpgradeManager().UpgradeZMouse(firmware, TimeSpan.FromSeconds(5));
            Assert.Equal("FailedToContactServer", offline.ResultString);
        }
    }
}
