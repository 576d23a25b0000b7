/*
 * Drives a bootloader over a native Blfwk connection handle to read, lock-check, unlock, reset and
 * reflash a device. Connect opens the handle, every instance method passes it to Blfwk, and
 * Dispose releases it. Each device operation goes through Blfwk.InvokeWithRetriesAsync with a
 * StringBuilder that collects the native error text, and a failed result becomes an Exception
 * carrying that text. UpdateAsync has HexFilePatcher split a firmware file into a patched temp
 * file plus the flash config, vectors and bootloader config bytes. It then writes those regions
 * itself around the firmware flash in a fixed order, verifying each one through
 * DoEraseWriteVerifyWithRetries.
 */
using BlfwkDotNet;
using PCLStorage;

using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CaldeRel
{
    public class CaldeRel : IDisposable
    {
        /// <summary>
        /// Base of the region read by ReadSerialAsync; the serial number sits SerialNumberOffset
        /// bytes into it.
        /// </summary>
        internal const int FactoryPermanentAddress = 0x3E000;
        internal const int FlashConfigBlockAddress = 0x0400;
        internal const int SerialNumberLength = 9;
        internal const int SerialNumberOffset = 12;

        /// <summary>
        /// Capacity of every error StringBuilder, and the maximum message length handed to the
        /// native calls along with it.
        /// </summary>
        private const int MaxErrorLen = 500;
        /// <summary>
        /// 960 is 0x3C0, so 64 bytes of bootloader config end at 1024, the last bytes of the
        /// vectors sector; UpdateAsync places it there in that sector's buffer.
        /// </summary>
        private const int BootConfigAddress = 960;
        private const int BootConfigLength = 64;
        /// <summary>
        /// 0x3E000 + 12 = 0x3E00C; ReadSerialAsync reads 9 bytes from here.
        /// </summary>
        private const int SerialNumberAddress = FactoryPermanentAddress + SerialNumberOffset;
        private const int VectorsAddress = 0;
        /// <summary>
        /// 1024 bytes from address 0: erased before the firmware is flashed, and rewritten with
        /// vectors and bootloader config afterwards.
        /// </summary>
        private const int VectorsBootConfigLength = 0x0400;
        /// <summary>
        /// Read and, if it differs, rewritten with the ext segment taken from the hex file (upper
        /// address 0x0003 plus 0xD800).
        /// </summary>
        private const int BootloaderConfigExtAddress = 0x3D800;

        /// <summary>
        /// Eight bytes, the same number UpdateAsync keeps from a lock key.
        /// </summary>
        public static readonly byte[] DefaultSecurityKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public enum EraseWriteFailPoint
        {
            None = 0,
            AfterErase,
            AfterWrite
        }

        /// <summary>
        /// Raised from the flashing callback on a thread-pool thread, and only when the reported
        /// percentage differs from the previous one.
        /// </summary>
        public event EventHandler<FirmwareUpdateProgressEventArgs> FirmwareProgress;

        /// <summary>
        /// Owned by this instance from Connect until Dispose disconnects it.
        /// </summary>
        internal readonly IntPtr _connectionHandle;
        /// <summary>
        /// Private, so instances come only from Connect after a successful native connect.
        /// </summary>
        private CaldeRel(IntPtr connectionHandle)
        {
            _connectionHandle = connectionHandle;
        }

        public void Dispose()
        {
            // The wait is synchronous, so Dispose blocks its caller for half a second before the
            // handle is released.
            Task.Delay(500).Wait();
            Blfwk.Disconnect(_connectionHandle);
        }

        /// <summary>
        /// The native connect reports success as 1; any other return code throws with the native
        /// message, and no instance is created.
        /// </summary>
        public static CaldeRel Connect(Int16 vendorId, Int16 productId)
        {
            IntPtr handle;
            var message = new StringBuilder(MaxErrorLen);
            var rc = Blfwk.Connect(out handle, vendorId, productId, message, MaxErrorLen);
            if (rc != 1)
            {
                throw new Exception(message.ToString());
            }

            return new CaldeRel(handle);
        }

        /// <summary>
        /// Probes by connecting and disconnecting at once; a failed connect returns false instead
        /// of throwing, and the message text is discarded.
        /// </summary>
        public static bool BootloaderIsPresent(Int16 vendorId, Int16 productId)
        {
            IntPtr handle;
            var message = new StringBuilder(MaxErrorLen);
            var rc = Blfwk.Connect(out handle, vendorId, productId, message, MaxErrorLen);
            if (rc != 1)
            {
                return false;
            }

            Blfwk.Disconnect(handle);
            return true;
        }

        /// <summary>
        /// Order matters. The ext config is refreshed first, then the flash config is written with
        /// bytes 11–13 forced and the vectors sector is erased. Next the patched firmware is
        /// flashed and the vectors sector is rewritten. The final flash config with the lock key
        /// goes in last, before a reset. Any failing step throws and stops the sequence, leaving
        /// later regions unwritten and the temp file in place.
        /// </summary>
        public async Task UpdateAsync(string filename, byte[] lockKey, string tempFilePath, Action<string> log = null)
        {
            // At most 8 bytes are kept; a shorter key overwrites only that many leading flash
            // config bytes in the final write, and a null key throws here.
            lockKey = lockKey.Take(8).ToArray();
            var message = new StringBuilder(MaxErrorLen);

            var patchedFileName = tempFilePath;
            // Creates or replaces the temp file with the firmware minus the four segments, and
            // returns their bytes.
            var fileRedactionResult = await HexFilePatcher.CreateHexFileWithoutSecurityBlockOrBootloaderConfigOrVectors(filename, patchedFileName);

            if (fileRedactionResult.HasBootloaderConfigExt)
            {
                await CheckAndUpdateBootloaderConfigExt(fileRedactionResult.BootloaderConfigExt, log);
            }

            // Works on a copy so the file's flash config stays unchanged for the second config
            // built later.
            var newFlashConfig = new byte[fileRedactionResult.FlashConfig.Length];
            fileRedactionResult.FlashConfig.CopyTo(newFlashConfig, 0);
            newFlashConfig[11] = 0x7f; // set PTS
            // ORing 0x03 sets the two low bits of byte 12, e.g. 0x64 becomes 0x67; this value is
            // reused in the final config.
            var fsec = (byte)(fileRedactionResult.FlashConfig[12] | 0x03);
            newFlashConfig[12] = fsec;
            // ORing 0xC0 sets the two high bits of byte 13, e.g. 0x3D becomes 0xFD; only this
            // first config gets it, while the final one keeps the file's byte 13. Indexes 11–13
            // require FlashConfig to hold at least 14 bytes.
            var fosc = (byte)(fileRedactionResult.FlashConfig[13] | 0xC0);
            newFlashConfig[13] = fosc;

            var crpFailPoint = EraseWriteFailPoint.None;

            log?.Invoke($"Start erase write verify of Flash Config for bootloader mode {newFlashConfig.Length} @ {FlashConfigBlockAddress}");
            // Bytes 0–7 still come from the file here; the lock key is applied only in the last
            // config write.
            await DoEraseWriteVerifyWithRetries(FlashConfigBlockAddress, (uint)newFlashConfig.Length, newFlashConfig, crpFailPoint, log);

            log?.Invoke($"Start erase vectors/bootconfig sector (set to Kinetis BL mode) @ {VectorsAddress}");
            // The patched file no longer contains this sector, so it stays erased while the
            // firmware is flashed and is filled only after flashing succeeds.
            var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.EraseFlashRegion),
                                                      (msg, maxErrorLen) => Blfwk.EraseFlashRegion(_connectionHandle, VectorsAddress, VectorsBootConfigLength, msg, maxErrorLen), message, log);
            if (!success)
            {
                throw new Exception($"Failed while erasing vector/bootconfig block: \n{message}");
            }

            log?.Invoke("Start flash firmware file");
            success = await DoFlashFirmwareFile(message, patchedFileName);
            if (!success)
            {
                throw new Exception($"Failed while flashing new firmware: \n{message}");
            }

            // One buffer covers the whole 1024-byte sector: vectors go at 0, bootloader config at
            // 960, and untouched bytes stay 0xFF. Each part must fit in its place or CopyTo
            // throws; e.g. 960 vector bytes fill 0–959 and 64 config bytes fill 960–1023.
            var newVectors = new byte[VectorsBootConfigLength];
            for (int i = 0; i < newVectors.Length; i++)
            {
                newVectors[i] = 0xFF; // fill with 0xFF to ensure erased area
            }
            fileRedactionResult.Vectors.CopyTo(newVectors, 0);
            fileRedactionResult.BootloaderConfig.CopyTo(newVectors, BootConfigAddress);

            log?.Invoke($"Start write Vectors/bootconfig sector for firmware {VectorsBootConfigLength} @ {VectorsAddress}");
            // The first erase is skipped because this sector was already erased before flashing;
            // retries still erase.
            await DoEraseWriteVerifyWithRetries(VectorsAddress, VectorsBootConfigLength, newVectors, crpFailPoint, log, true);

            // Final config: the file's bytes, the lock key over the leading bytes, byte 11 at
            // 0x7f, byte 12 with its two low bits set, and byte 13 as in the file.
            var newFlashConfig2 = new byte[fileRedactionResult.FlashConfig.Length];
            fileRedactionResult.FlashConfig.CopyTo(newFlashConfig2, 0);
            lockKey.CopyTo(newFlashConfig2, 0);
            newFlashConfig2[11] = 0x7f; // reset PTS
            newFlashConfig2[12] = fsec;

            log?.Invoke($"Start set Flash Config for firmware {newFlashConfig2.Length} @ {FlashConfigBlockAddress}");
            await DoEraseWriteVerifyWithRetries(FlashConfigBlockAddress, (uint)newFlashConfig2.Length, newFlashConfig2, crpFailPoint, log);

            log?.Invoke("Resetting bootloader");
            success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.Reset),
                                                      (msg, maxErrorLen) => Blfwk.Reset(_connectionHandle, msg, maxErrorLen), message, log);
            if (!success)
            {
                throw new Exception($"Failed while resetting mouse bootloader: \n{message}");
            }

            // Reached only when every step succeeded, so a failed update leaves the temp file
            // behind.
            var patchedFirmwareFolder = await FileSystem.Current.GetFolderFromPathAsync(Path.GetDirectoryName(patchedFileName));
            var patchedFirmwareFile = await patchedFirmwareFolder.GetFileAsync(patchedFileName);
            await patchedFirmwareFile.DeleteAsync();
        }

        /// <summary>
        /// Reads as many bytes at 0x3D800 as the file's ext segment holds, and rewrites the region
        /// only when they differ, so a matching region is not erased.
        /// </summary>
        private async Task CheckAndUpdateBootloaderConfigExt(byte[] bootloaderConfigExt, Action<string> log)
        {
            var sb = new StringBuilder(MaxErrorLen);
            byte[] bootloaderConfigExtFromFlash = null;
            var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.ReadFlash),
                                                      (msg, maxErrorLen) =>
                                                      Blfwk.ReadFlash(_connectionHandle, BootloaderConfigExtAddress, bootloaderConfigExt.Length,
                                                                      out bootloaderConfigExtFromFlash, msg, maxErrorLen), sb, log);
            if (!success)
            {
                throw new Exception($"Failed while reading BootloaderConfigExt from flash: \n{sb}");
            }

            var alreadyUpToDate = bootloaderConfigExtFromFlash.SequenceEqual(bootloaderConfigExt);

            if (!alreadyUpToDate)
            {
                log?.Invoke("Beginning erase write verify of BootloaderConfigExt");
                await DoEraseWriteVerifyWithRetries(BootloaderConfigExtAddress, (uint)bootloaderConfigExt.Length, bootloaderConfigExt, EraseWriteFailPoint.None, log);
                log?.Invoke("Completed erase write verify of BootloaderConfigExt");
            }
            else
            {
                log?.Invoke("BootloaderConfigExt was up to date.");
            }

        }

        /// <summary>
        /// Runs the blocking native flash on a thread-pool thread. The callback gets the
        /// percentage, segment index and segment count. Because oldP starts at 0, a 0 percent
        /// report is never raised. Returns true only when the native call returns 1; its error text
        /// lands in strBuilder.
        /// </summary>
        private async Task<bool> DoFlashFirmwareFile(StringBuilder strBuilder, string patchedFileName)
        {
            int result = 0;
            await Task.Run(() =>
            {
                int oldP = 0;
                result = Blfwk.FlashFirmwareWithProgressCallback(_connectionHandle, patchedFileName, 0, (p, i, c) =>
                {
                    if (p != oldP)
                    {
                        oldP = p;
                        this.FirmwareProgress?.Invoke(this, new FirmwareUpdateProgressEventArgs()
                        {
                            Percentage = p,
                            SegmentIndex = i,
                            SegmentCount = c
                        });
                    }
                }, strBuilder, MaxErrorLen);
            });
            return result == 1;
        }

        /// <summary>
        /// Sends the key as a string; a failure throws with the native message.
        /// </summary>
        public async Task UnlockMouseAsync(string unlockKey, Action<string> log = null)
        {
            var message = new StringBuilder(MaxErrorLen);
            var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.UnlockWithStringKey),
                                                      (msg, maxErrorLen) => Blfwk.UnlockWithStringKey(_connectionHandle, unlockKey, msg, maxErrorLen), message, log);
            if (!success)
            {
                throw new Exception($"Failed while Unlocking: \n{message}");
            }
        }

        /// <summary>
        /// Same as the string overload, but passes the key bytes as given.
        /// </summary>
        public async Task UnlockMouseAsync(byte[] unlockKey, Action<string> log = null)
        {
            var message = new StringBuilder(MaxErrorLen);
            var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.UnlockWithKey),
                                                      (msg, maxErrorLen) => Blfwk.UnlockWithKey(_connectionHandle, unlockKey, msg, maxErrorLen), message, log);
            if (!success)
            {
                throw new Exception($"Failed while Unlocking: \n{message}");
            }
        }

        /// <summary>
        /// Reads the flash security state property and looks only at element 1: a value of 1 means
        /// locked, and any other value means unlocked.
        /// </summary>
        public async Task<bool> IsLockedAsync(Action<string> log = null)
        {
            var message = new StringBuilder(MaxErrorLen);
            int[] data = null;
            var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.GetProperty),
                                                      (msg, maxErrorLen) =>
                                                      Blfwk.GetProperty(_connectionHandle, BootloaderProperty.FlashSecurityState, out data, msg, maxErrorLen), message, log);
            if (!success)
            {
                throw new Exception($"Failed while checking lock status : \n{message}");
            }
            return data[1] == 1;
        }

        /// <summary>
        /// Resets without disconnecting; the handle stays owned by this instance until Dispose.
        /// </summary>
        public async Task ResetAsync(Action<string> log = null)
        {
            var message = new StringBuilder(MaxErrorLen);
            var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.Reset),
                                                      (msg, maxErrorLen) => Blfwk.Reset(_connectionHandle, msg, maxErrorLen), message, log);
            if (!success)
            {
                throw new Exception($"Failed while resetting bootloader : \n{message}");
            }
        }

        /// <summary>
        /// Returns the raw 9 bytes at 0x3E00C without decoding them.
        /// </summary>
        public async Task<byte[]> ReadSerialAsync(Action<string> log = null)
        {
            var message = new StringBuilder(MaxErrorLen);
            byte[] data = null;
            var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.ReadFlash),
                                                      (msg, maxErrorLen) => Blfwk.ReadFlash(_connectionHandle, SerialNumberAddress, SerialNumberLength, out data, msg, maxErrorLen), message, log);
            if (!success)
            {
                throw new Exception($"Failed while reading serial number : \n{message}");
            }

            return data;
        }

        /// <summary>
        /// Each pass erases, writes and reads back the region, returning on the first exact match.
        /// A failed phase skips to the next pass. message is cleared at each phase, so only the
        /// last pass's error reaches the final exception. length must equal data.Length, or the
        /// read-back can never match. Example: pass 0 write fails, pass 1 read-back differs, pass 2
        /// erase fails; the exception then carries the erase failure text.
        /// </summary>
        internal async Task DoEraseWriteVerifyWithRetries(uint address, uint length, byte[] data, EraseWriteFailPoint failPoint, Action<string> log = null, bool skipFirstErase = false)
        {
            var message = new StringBuilder(MaxErrorLen);

            // 3 Attempts: 1 Initial, 2 Retry
            for (int i = 0; i < 3; i++)
            {
                // Only the first pass's erase can be skipped.
                if (!skipFirstErase || i != 0)
                {
                    message.Clear();
                    var eraseSuccess = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.EraseFlashRegion),
                        (msg, maxErrorLen) => Blfwk.EraseFlashRegion(_connectionHandle, address, length, msg, maxErrorLen), message, log);
                    if (!eraseSuccess)
                    {
                        message.Insert(0, $"Failed in erase phase of erase/write/verify.\n");
                        continue;
                    }
                }

                message.Clear();
                var writeSuccess = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.WriteFlashData), 
                    (msg, maxErrorLen) => Blfwk.WriteFlashData(_connectionHandle, address, data, length, msg, maxErrorLen), message, log);
                if (!writeSuccess)
                {
                    message.Insert(0, $"Failed in write phase of erase/write/verify.\n");
                    continue;
                }

                byte[] verifyData = null;
                message.Clear();
                var verifySuccess = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.ReadFlash),
                   (msg, maxErrorLen) => Blfwk.ReadFlash(_connectionHandle, address, (int)length, out verifyData, msg, maxErrorLen), message, log);
                if (!verifySuccess)
                {
                    message.Insert(0, $"Failed in verify read phase of erase/write/verify.\n");
                    continue;
                }

                // Cleared so a successful read-back leaves no stale text; a mismatch writes its
                // own message below.
                message.Clear();

                if (data.SequenceEqual(verifyData))
                {
                    return; // success
                }

                // Not equal
                var expectedString = string.Concat(data.Select(b => b.ToString("X2")));
                var actualString = string.Concat(verifyData.Select(b => b.ToString("X2")));
                message.AppendLine("The verify of bytes written to flash failed.");
                message.AppendLine($"Expected: {expectedString}");
                message.AppendLine($"Actual  : {actualString}");
            }

            // Reached only after all three passes failed; the text is from the last pass.
            throw new Exception($"Failed erase/write/verify. 3 tries. Last Error: {message}");
        }
    }
}
