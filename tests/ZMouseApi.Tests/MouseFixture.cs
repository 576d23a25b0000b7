using System;
using System.IO;
using Xunit;
using ZMouseDevice;

namespace ZMouseApi.Tests
{
    /// <summary>
    /// Installs the simulated mouse as HidSharp's device list, makes the lock folder the installer
    /// would, and points the per-user data folder (the calibration backups) at a new temporary
    /// folder, which the program itself must create.
    /// </summary>
    public class MouseFixture
    {
        public SimulatedDeviceList Devices { get; } = SimulatedDeviceList.Install();

        public string BackupFolder { get; }

        public MouseFixture()
        {
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Telbedex Driver", "Lock"));
            var dataHome = Path.Combine(Path.GetTempPath(), "zmouse-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            BackupFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuasaNo");
        }
    }

    [CollectionDefinition("Mouse")]
    public class MouseCollection : ICollectionFixture<MouseFixture>
    {
    }
}
