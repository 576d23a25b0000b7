using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZMouseApi.Reports;
using ZMouseApi.Results;
using ZMouseCalibrator;
using ZMouseConfig;

namespace ZMouseApi.Tests
{
    [Collection("Mouse")]
    public class ZeeMouseTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        private readonly MouseFixture _fixture;
        private ZeeMouseInstance _mouse;

        public ZeeMouseTests(MouseFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            _mouse?.Close();
            // A replug brings back a mouse that a test left unplugged or reset, with no stream open.
            _fixture.Devices.Unplug();
            _fixture.Devices.Plug();
        }

        private async Task<ZeeMouseInstance> OpenAsync()
        {
            return _mouse = await ZeeMouseInstance.CreateFirstAvailableMouseOrDefault();
        }

        private static async Task WaitUntil(Func<bool> condition)
        {
            for (var i = 0; i < 50 && !condition(); i++)
                await Task.Delay(20);
        }

        [Fact]
        public async Task OpensTheFirstMouseUnderItsLockAndNoneWhenLockedOrAbsent()
        {
            var mouse = await OpenAsync();
            Assert.Equal("ZM0000042", mouse.SerialNumber);
            var lockName = string.Concat(ZeeMouseInstance.AllZeeProprietaryAddresses().Single().Select(c => LowLevel.ZeeDeviceLowLevel.FilenameInvalidCharsInDeviceAddress.Contains(c) ? '_' : c));
            var lockFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Telbedex Driver", "Lock", lockName + ".lock");
            Assert.True(File.Exists(lockFile));

            Assert.Null(await ZeeMouseInstance.CreateFirstAvailableMouseOrDefault());

            mouse.Close();
            _mouse = null;
            await WaitUntil(() => !File.Exists(lockFile));
            Assert.False(File.Exists(lockFile));

            _fixture.Devices.Unplug();
            Assert.Null(await ZeeMouseInstance.CreateFirstAvailableMouseOrDefault());
        }

        [Fact]
        public async Task ReadsSystemInformation()
        {
            var mouse = await OpenAsync();

            var information = mouse.GetSystemInformation();
            var serialNumber = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.SystemGroup.SerialNumber);

            Assert.Equal((1, 4), (information.FirmwareReleaseNumberMajor, information.FirmwareReleaseNumberMinor));
            Assert.Contains("000190", information.FirmwareBuildId);
            Assert.Equal(GeneralControlResult.Success, serialNumber.Result);
            Assert.Equal("ZM0000042", Encoding.ASCII.GetString(serialNumber.DataPayload.ToArray()));
        }

        [Fact]
        public async Task SetsAnOptionReadsItBackAndRunsAnAction()
        {
            var mouse = await OpenAsync();

            var set = await mouse.SetOptionAsync(SetOptionCommand.SurfaceMovementGroup.Dpi(1600));
            var dpi = await mouse.GetOptionAsync<DpiResult>(GetOptionCommand.SurfaceMovementGroup.DPI);
            var action = await mouse.ActionAsync(ActionCommand.SystemGroup.UserDataReset);
            var flash = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.UserConfigurationGroup.FlashConfigData);

            Assert.Equal(GeneralControlResult.Success, set.Result);
            Assert.Equal(1600, dpi.Dpi);
            Assert.Equal(GeneralControlResult.Success, action.Result);
            Assert.Empty(flash.DataPayload);
        }

        [Fact]
        public async Task SendsAUserConfigurationToRamAndSavesItToFlash()
        {
            var mouse = await OpenAsync();
            var bytes = UserConfiguration.CreateDefaultUserConfiguration().GetBytes().ToArray();

            var toRam = await mouse.SetOptionAsync(SetOptionCommand.UserConfigurationGroup.RamConfigData(bytes));
            var toFlash = await mouse.ActionAsync(ActionCommand.UserConfigurationGroup.SaveRamToFlash());
            var flash = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.UserConfigurationGroup.FlashConfigData);

            Assert.Equal(GeneralControlResult.Success, toRam.Result);
            Assert.Equal(GeneralControlResult.Success, toFlash.Result);
            Assert.Equal(GeneralControlResult.Success, flash.Result);
            Assert.Equal(bytes, flash.DataPayload);
        }

        [Fact]
        public async Task CalibratesAndKeepsTheForceCalibration()
        {
            if (Directory.Exists(_fixture.BackupFolder)) Directory.Delete(_fixture.BackupFolder, true);
            var before = (await (await OpenAsync()).GetOptionAsync<ForceCalibrationResult>(GetOptionCommand.ForceGroup.CalibrationData)).DataPayload;
            _mouse.Close();
            var calibrator = new ZMouseCalibrator.ZMouseCalibrator();
            var progress = new List<CalibrationProgressEventArgs>();
            calibrator.CalibrationProgress += (sender, args) => progress.Add(args);

            Assert.Equal(CalibrationResult.Success, await calibrator.DoCalibration());

            Assert.Equal(new[] { 0, 4, 8, 12, 16, 20, 30, 50, 70, 80, 90, 100 }, progress.Select(p => p.PercentComplete));
            Assert.Equal(CalibrationState.Complete, progress.Last().State);
            Assert.Empty(Directory.GetFiles(_fixture.BackupFolder));
            await Task.Delay(500);
            var after = await (await OpenAsync()).GetOptionAsync<ForceCalibrationResult>(GetOptionCommand.ForceGroup.CalibrationData);
            Assert.Equal(before, after.DataPayload);
        }

        [Fact]
        public async Task RestoresOnlyThisMousesForceCalibrationBackup()
        {
            var mouse = await OpenAsync();
            var before = (await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.ForceGroup.CalibrationData)).DataPayload;
            var cpuId = (await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.SystemGroup.CpuUniqueId)).DataPayload;
            var backup = Enumerable.Range(1, 28).Select(i => (byte)i).ToArray();
            Directory.CreateDirectory(_fixture.BackupFolder);
            var otherMouses = Path.Combine(_fixture.BackupFolder, "TelbedexFCal00.cal");
            var thisMouses = Path.Combine(_fixture.BackupFolder, $"TelbedexFCal{string.Concat(cpuId.Select(b => b.ToString("x2")))}.cal");
            File.WriteAllBytes(otherMouses, backup);
            var calibrator = new ZMouseCalibrator.ZMouseCalibrator();

            await calibrator.CheckForBackUpFCalAndWrite(mouse);
            Assert.Equal(before, (await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.ForceGroup.CalibrationData)).DataPayload);
            Assert.True(File.Exists(otherMouses));

            File.Move(otherMouses, thisMouses);
            await calibrator.CheckForBackUpFCalAndWrite(mouse);
            Assert.Equal(backup, (await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.ForceGroup.CalibrationData)).DataPayload);
            Assert.False(File.Exists(thisMouses));
        }

        [Fact]
        public async Task AnUnpluggedMouseIsReportedRemovedAndRefusesCommands()
        {
            var mouse = await OpenAsync();
            var removed = new TaskCompletionSource<bool>();
            mouse.ZeeMouseRemoved += (sender, args) => removed.TrySetResult(true);

            _fixture.Devices.Unplug();
            await removed.Task.WaitAsync(Wait);
            var command = await mouse.SetOptionAsync(SetOptionCommand.SurfaceMovementGroup.Dpi(800));

            Assert.True(mouse.MouseRemoved);
            Assert.Equal(GeneralControlResult.ClientException, command.Result);
            _fixture.Devices.Plug();
            mouse.Close();
            Assert.NotNull(await OpenAsync());
        }

        [Fact]
        public void SplitsAPayloadIntoPacketsOf58BytesWithNoEmptyLastOne()
        {
            var command = SetOptionCommand.UserConfigurationGroup.RamConfigData(new byte[116]);

            Assert.True(command.TryToIncrementSequenceNumberAndStepToNextData());
            Assert.False(command.TryToIncrementSequenceNumberAndStepToNextData());
            Assert.False(SetOptionCommand.UserConfigurationGroup.RamConfigData(new byte[58]).TryToIncrementSequenceNumberAndStepToNextData());
        }

        [Fact]
        public void GivesTheDeviceInstanceIdOfItsPath()
        {
            var device = new LowLevel.ZeeDeviceLowLevel(ZeeMouseInstance.AllZeeProprietaryAddresses().Single(), null);
            try
            {
                Assert.Equal("7&1a2b3c4d&0&0000", device.DeviceInstanceId());
            }
            finally
            {
                device.Close();
            }
        }

        [Fact]
        public async Task CloseReleasesTheReportStreamOfAnIdleMouse()
        {
            var open = _fixture.Devices.Mouse.OpenStreamCount;
            var mouse = await OpenAsync();
            await mouse.SetOptionAsync(SetOptionCommand.EventsGroup.InputEnable(false, false));
            var removed = false;
            mouse.ZeeMouseRemoved += (sender, args) => removed = true;

            mouse.Close();
            _mouse = null;
            await WaitUntil(() => _fixture.Devices.Mouse.OpenStreamCount == open);

            Assert.Equal(open, _fixture.Devices.Mouse.OpenStreamCount);
            Assert.False(removed);
        }

        /// <summary>A UI thread's context: what is posted to it waits for the thread, which is blocked in the call.</summary>
        private class BlockedThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public async Task BlockingCallsReturnOnAThreadWithASynchronizationContext()
        {
            var mouse = await OpenAsync();
            var results = new List<GeneralControlResult>();
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new BlockedThreadContext());
                results.Add(mouse.SetOption(SetOptionCommand.SurfaceMovementGroup.Dpi(1600)).Result);
                results.Add(mouse.GetOption<DpiResult>(GetOptionCommand.SurfaceMovementGroup.DPI).Result);
                results.Add(mouse.Action(ActionCommand.UserConfigurationGroup.SaveRamToFlash()).Result);
            }) { IsBackground = true };

            thread.Start();

            Assert.True(thread.Join(Wait));
            Assert.Equal(new[] { GeneralControlResult.Success, GeneralControlResult.Success, GeneralControlResult.Success }, results);
        }

        [Fact]
        public async Task UserInputReportsArriveOnceEnabled()
        {
            var mouse = await OpenAsync();
            var inputA = new TaskCompletionSource<UserInputA>();
            var inputB = new TaskCompletionSource<UserInputB>();
            mouse.UserInputAArrived += (sender, report) => inputA.TrySetResult(report);
            mouse.UserInputBArrived += (sender, report) => inputB.TrySetResult(report);

            Assert.Equal(GeneralControlResult.Success, (await mouse.SetOptionAsync(SetOptionCommand.EventsGroup.InputEnable(true, true))).Result);

            Assert.False((await inputA.Task.WaitAsync(Wait)).ButtonDown(1));
            Assert.Equal(4096, (await inputB.Task.WaitAsync(Wait)).AccelZ);
        }
    }
}
