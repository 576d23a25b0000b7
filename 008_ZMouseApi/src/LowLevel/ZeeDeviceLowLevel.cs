using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using HidSharp;
using log4net;
using SystemFileLock;

namespace ZMouseApi.LowLevel
{
    public class ZeeDeviceLowLevel
    {
        public HidDevice Device { get; set; }
        public HidStream OutStream { get; set; }
        protected SystemFileLock.SystemFileLock MouseLock { get; set; }

        public const string ZeeProprietaryInterface = "3";
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly string DeviceAddress =
            $"VID_{ZeeMouseInstance.TelbedexVid.ToString("X4")}&PID_{ZeeMouseInstance.ZeePid.ToString("X4")}&MI_0{ZeeProprietaryInterface}";

        protected static HidDeviceLoader Loader = new HidDeviceLoader();
        internal static readonly string SystemDeviceIdAddress = $@"HID\\\\{DeviceAddress}";
        public static readonly char[] FilenameInvalidCharsInDeviceAddress = new[] {'\\', '/', '?', '|', ':', '*'};

        static ZeeDeviceLowLevel()
        {
        }

        public ZeeDeviceLowLevel(string address, SystemFileLock.SystemFileLock mouseLock)
        {
            Device = Loader.GetDevices(ZeeMouseInstance.TelbedexVid, ZeeMouseInstance.ZeePid)
                .FirstOrDefault(d => d.DevicePath.Equals(address, StringComparison.InvariantCulture));
            MouseLock = mouseLock;
            if (Device == null)
                throw new DeviceNotFoundException($"Device not found : {address}");
            OutStream = Device.Open();
        }

        public void Close()
        {
            OutStream?.Close();
            OutStream?.Dispose();
            OutStream = null;

            if (MouseLock != null)
            {
                Log.Info($"Closing mouse lock for {Device.DevicePath}");
                MouseLock.Dispose();

                MouseLock = null;
            }
        }

        public static IEnumerable<string> GetAllEnumeratedDevices(int vid, int pid)
        {
            return Loader.GetDevices(vid, pid).Select(d => d.DevicePath);
        }

        public string DeviceInstanceId()
        {
            return
                Device.DevicePath.Substring(Device.DevicePath.IndexOf(DeviceAddress, StringComparison.InvariantCultureIgnoreCase)
                                            + DeviceAddress.Length + 1).Split('#')[0];
        }

        public static IReadOnlyDictionary<string, string> AllZeeDeviceAddressesBySerialNumber()
        {
            var devices = Loader.GetDevices(ZeeMouseInstance.TelbedexVid, ZeeMouseInstance.ZeePid).ToArray();
            if (devices.Any())
            {
                Log.Info("Z Devices enumerated ************************");
                foreach (var zDevice in devices)
                {
                    Log.Info(zDevice.DevicePath);
                }
                Log.Info("************************************");
            }
            var zMice = devices
                    .Where(zd => zd.DevicePath.Contains($"&mi_0{ZeeProprietaryInterface}"))
                    .ToDictionary(d => d.SerialNumber, d => d.DevicePath);

            return zMice;
        }

        private static string GetLockFolderPath()
        {
            return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Telbedex Driver", "Lock");
        }

        public static async Task<ZeeDeviceLowLevel> CreateFirstAvailableZeeDeviceOrDefault()
        {
            foreach (var zMouse in AllZeeDeviceAddressesBySerialNumber())
            {
                var mouseLock =
                        LockFactory
                                .GetLock(Path.Combine(GetLockFolderPath(),
                                        string.Concat(zMouse.Value.Select(c => FilenameInvalidCharsInDeviceAddress.Contains(c) ? '_' : c)))
                                        + ".lock");
                var locked = await mouseLock.TryLockAsync(1000);
                if (!locked)
                {
                    mouseLock.Dispose();
                    Log.Info($"Mouse Lock not acquired for {zMouse.Value}");
                    continue;
                }

                try
                {
                    return new ZeeDeviceLowLevel(zMouse.Value, mouseLock);
                }
                catch
                {
                    mouseLock.Dispose();
                    throw;
                }
            }

            return null;
        }

        public void SendOutPacket(byte[] bytes)
        {
            OutStream.Write(bytes, 0, bytes.Length);
        }

        public void SendOutPacket(IPacket packet)
        {
            var bytes = packet.GetPacketBytes();
            OutStream.Write(bytes, 0, bytes.Length);
        }

        public void SendFeaturePacket(byte[] bytes)
        {
            OutStream.SetFeature(bytes);
        }

        public void SendFeaturePacket(IPacket packet)
        {
            var bytes = packet.GetPacketBytes();
            OutStream.SetFeature(bytes);
        }

        public byte[] ReadOutPacket()
        {
            var bytes = new byte[64];
            OutStream.Read(bytes, 0, 64);
            return bytes;
        }


        public Task SendOutPacketAsync(IPacket packet)
        {
            var bytes = packet.GetPacketBytes();
            return OutStream.WriteAsync(bytes, 0, bytes.Length);
        }

        public Task SendOutPacketAsync(byte[] bytes)
        {
            return OutStream.WriteAsync(bytes, 0, bytes.Length);
        }

        public async Task<byte[]> ReadOutPacketAsync()
        {
            var bytes = new byte[64];
            await OutStream.ReadAsync(bytes, 0, 64);
            return bytes;
        }
    }
}
