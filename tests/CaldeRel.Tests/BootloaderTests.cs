/*
 * Tests the blfwk bootloader calls directly and then through the CaldeRel wrapper, against one
 * device whose state carries over from test to test. The first test makes the raw calls in order:
 * connect, read properties, unlock with a wrong key and then the right one, erase, write, read
 * back, and reset. It checks the 1/0 result codes and that reset secures the device again. The
 * second test uses CaldeRel to unlock, read the serial and flash a HexFiles firmware twice. After
 * each update it reconnects with raw Blfwk calls and compares flash byte by byte with the file's
 * regions. Both tests start by asserting that the device is secured and leave it secured at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BlfwkDotNet;
using Xunit;

namespace CaldeRel.Tests
{
    /// <summary>
    /// Runs 001 and 007 against the bootloader stand-in (stubs/blfwk_wrapper), which holds one
    /// simulated device for the whole process: every test leaves it secured with its own key.
    /// </summary>
    [Collection("Bootloader")]
    public class BootloaderTests
    {
        /// <summary>
        /// USB vendor and product ids the device answers to; Connect and BootloaderIsPresent with
        /// another pair, such as 0x1234/0x0001, fail.
        /// </summary>
        internal const short Vid = 0x15A2;
        internal const short Pid = 0x0073;
        /// <summary>
        /// Backdoor key the device is secured with at the start and end of each test; both tests
        /// unlock with it, and the second also writes it back to flash when updating.
        /// </summary>
        internal static readonly byte[] DeviceKey = { 0x3A, 0x5C, 0x91, 0x07, 0xE4, 0x2B, 0x6D, 0xF0 };

        [Fact]
        public async Task BlfwkConnectsUnlocksErasesWritesReadsAndResets()
        {
            var message = new StringBuilder(500);
            // Blfwk calls return 1 on success and 0 on failure and put any text into message,
            // whose capacity of 500 is passed as the length; this first Connect uses ids that
            // match no device.
            Assert.Equal(0, Blfwk.Connect(out var updater, 0x1234, 0x0001, message, 500));
            Assert.Equal(1, Blfwk.Connect(out updater, Vid, Pid, message, 500));
            try
            {
                Assert.Equal(1, Blfwk.GetProperty(updater, BootloaderProperty.FlashSizeInBytes, out var size, message, 500));
                // The test reads the value at index 1 of the returned array: 0x40000 bytes of
                // flash here, and a security state of 1 below.
                Assert.Equal(0x40000, size[1]);
                Assert.Equal(1, Blfwk.GetProperty(updater, BootloaderProperty.FlashSecurityState, out var secure, message, 500));
                Assert.Equal(1, secure[1]);
                // While the device is secured, reading flash fails.
                Assert.Equal(0, Blfwk.ReadFlash(updater, 0x20000, 4, out _, message, 500));

                // Complementing each byte gives a key that differs from DeviceKey in all eight
                // bytes.
                var wrongKey = DeviceKey.Select(b => (byte)~b).ToArray();
                // InvokeWithRetriesAsync returns false when the unlock fails and leaves the
                // device's error text in message.
                Assert.False(await Blfwk.InvokeWithRetriesAsync("unlock", (msg, len) => Blfwk.UnlockWithKey(updater, wrongKey, msg, len), message));
                Assert.Contains("wrong backdoor key", message.ToString());
                Assert.True(await Blfwk.InvokeWithRetriesAsync("unlock", (msg, len) => Blfwk.UnlockWithKey(updater, DeviceKey, msg, len), message));

                var data = new byte[] { 1, 2, 3, 4 };
                // The 4 bytes at 0x20000, which could not be read while secured, are now erased,
                // written and read back.
                Assert.Equal(1, Blfwk.EraseFlashRegion(updater, 0x20000, 4, message, 500));
                Assert.Equal(1, Blfwk.WriteFlashData(updater, 0x20000, data, 4, message, 500));
                Assert.Equal(1, Blfwk.ReadFlash(updater, 0x20000, 4, out var read, message, 500));
                Assert.Equal(data, read);

                // Reset secures the device again, and the security state read next shows it.
                Assert.Equal(1, Blfwk.Reset(updater, message, 500));
                Assert.Equal(1, Blfwk.GetProperty(updater, BootloaderProperty.FlashSecurityState, out secure, message, 500));
                Assert.Equal(1, secure[1]);
            }
            finally
            {
                // Disconnect runs even when an assertion throws, so the handle is always closed
                // before the next test.
                Blfwk.Disconnect(updater);
            }
        }

        [Fact]
        public async Task CaldeRelUnlocksReadsTheSerialAndFlashesFirmwareWithProgressTwice()
        {
            // BootloaderIsPresent finds the device by the same ids that Connect uses.
            Assert.False(CaldeRel.BootloaderIsPresent(0x1234, 0x0001));
            Assert.True(CaldeRel.BootloaderIsPresent(Vid, Pid));
            var hexFile = HexFiles.WriteFirmware(withBootloaderConfigExt: true);
            // patched.hex goes in the hex file's own temp folder and is passed to UpdateAsync as
            // its scratch file; after the update it no longer exists.
            var temp = Path.Combine(Path.GetDirectoryName(hexFile), "patched.hex");

            using (var caldeRel = CaldeRel.Connect(Vid, Pid))
            {
                Assert.True(await caldeRel.IsLockedAsync());
                // A key other than DeviceKey makes UnlockMouseAsync throw.
                await Assert.ThrowsAsync<Exception>(() => caldeRel.UnlockMouseAsync("0000000000000000"));
                // The same key written as a string: two uppercase hex digits per byte, so 16
                // digits for 8 bytes.
                await caldeRel.UnlockMouseAsync(string.Concat(DeviceKey.Select(b => b.ToString("X2"))));
                Assert.False(await caldeRel.IsLockedAsync());
                Assert.Equal("ZM0000042", Encoding.ASCII.GetString(await caldeRel.ReadSerialAsync()));

                var progress = new List<FirmwareUpdateProgressEventArgs>();
                caldeRel.FirmwareProgress += (s, e) => progress.Add(e);
                // The update gets a 10-byte key, DeviceKey plus two bytes of 9, yet afterwards
                // flash at 0x400 holds only DeviceKey; progress arrives through FirmwareProgress
                // and the last event reports 100.
                await caldeRel.UpdateAsync(hexFile, DeviceKey.Concat(new byte[] { 9, 9 }).ToArray(), temp);

                Assert.NotEmpty(progress);
                Assert.Equal(100, progress.Last().Percentage);
                Assert.False(File.Exists(temp));
                // An update leaves the mouse locked, so it is unlocked again before flash is read
                // back.
                Assert.True(await caldeRel.IsLockedAsync());
                await caldeRel.UnlockMouseAsync(DeviceKey);

                var message = new StringBuilder(500);
                Assert.Equal(1, Blfwk.Connect(out var handle, Vid, Pid, message, 500));
                // 0x840 bytes from address 0 cover the vectors at 0–0x1F, the bootloader config at
                // 0x3C0–0x3FF, the block at 0x400 and the 48-byte application at 0x800–0x82F.
                Assert.Equal(1, Blfwk.ReadFlash(handle, 0, 0x840, out var flash, message, 500));
                Assert.Equal(HexFiles.Vectors, flash.Take(HexFiles.Vectors.Length));
                Assert.Equal(HexFiles.BootloaderConfig, flash.Skip(0x3C0).Take(64));
                Assert.Equal(DeviceKey, flash.Skip(0x400).Take(8));
                // In flash, bytes 0x40B and 0x40C hold 0x7F and 0xFF, while the file's FlashConfig
                // has 0xFF and 0xFE there, so the update writes its own values rather than the
                // file's.
                Assert.Equal(0x7F, flash[0x40B]);
                Assert.Equal(0xFF, flash[0x40C]);
                Assert.Equal(HexFiles.Application, flash.Skip(0x800).Take(HexFiles.Application.Length));
                // The extended config was written with upper address 0x0003 and offset 0xD800,
                // which is address 0x3D800.
                Assert.Equal(1, Blfwk.ReadFlash(handle, 0x3D800, 16, out var configExt, message, 500));
                Assert.Equal(HexFiles.BootloaderConfigExt, configExt);
                Blfwk.Disconnect(handle);

                // Complementing the application makes every byte differ from the first flash, so
                // the read-back shows that the second update rewrote 0x800.
                var secondApplication = HexFiles.Application.Select(b => (byte)~b).ToArray();
                await caldeRel.UpdateAsync(HexFiles.WriteFirmware(true, secondApplication), DeviceKey, temp);
                await caldeRel.UnlockMouseAsync(DeviceKey);
                Assert.Equal(1, Blfwk.Connect(out handle, Vid, Pid, message, 500));
                Assert.Equal(1, Blfwk.ReadFlash(handle, 0x800, secondApplication.Length, out var second, message, 500));
                Assert.Equal(secondApplication, second);
                Blfwk.Disconnect(handle);

                // ResetAsync also leaves the device locked, which is the state the other test
                // asserts at its start.
                await caldeRel.ResetAsync();
                Assert.True(await caldeRel.IsLockedAsync());
            }
        }
    }
}
