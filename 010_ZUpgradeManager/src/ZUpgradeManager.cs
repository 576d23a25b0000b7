/*
 * Performs a firmware upgrade of the mouse through its bootloader and allows only one run at a
 * time in the process. UpgradeZMouse polls for a device with the bootloader ids until
 * connectTimeout runs out, pauses, and then connects with CaldeRel. It reads the serial number
 * over that connection and the unique id over a separate Blfwk connection, asks KeyService for the
 * unlock key, unlocks the mouse only if it reports itself locked, and flashes the file. While
 * flashing, the connection's progress events are re-raised as this object's FirmwareProgress.
 * Failures of the connect, read, unlock and flash steps are caught and returned as distinct
 * UpgradeResult values, while the key step's unsuccessful result is passed back unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BlfwkDotNet;
using CaldeRel;

namespace ZUpgradeManager
{
    /// <summary>
    /// Upgrades the Z mouse firmware through its bootloader: waits for the bootloader, reads the
    /// serial number and unique id, gets the unlock key from the device service, unlocks and flashes.
    /// </summary>
    public class ZUpgradeManager : IZUpgradeManager
    {
        /// <summary>
        /// Both ids are used for the presence check, the CaldeRel connection and the Blfwk
        /// connection, so all three address the same device.
        /// </summary>
        private const short BootloaderVendorId = 0x15A2;
        private const short BootloaderProductId = 0x0073;
        /// <summary>
        /// This is the capacity of the error-text buffer handed to Blfwk calls and also the length
        /// limit passed along with it.
        /// </summary>
        private const int MaxErrorLen = 500;
        /// <summary>
        /// This is the gap between presence checks while UpgradeZMouse waits for the bootloader.
        /// </summary>
        private static readonly TimeSpan BootloaderPollInterval = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan UsbSettleTime = TimeSpan.FromSeconds(1);

        /// <summary>
        /// One upgrade at a time in the whole program, whichever instance starts it
        /// </summary>
        private static readonly SemaphoreSlim UpgradeInProgress = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The property is public and settable, and UpgradeZMouse reads it at the key step, so a
        /// replacement set before that step is the one used.
        /// </summary>
        public SecurityKeyService KeyService { get; set; }

        public event EventHandler<FirmwareUpdateProgressEventArgs> FirmwareProgress;

        public ZUpgradeManager()
        {
            KeyService = new SecurityKeyService();
        }

        /// <summary>
        /// The check is static, so it can be polled without a manager; UpgradeZMouse also uses it
        /// for its wait loop.
        /// </summary>
        public static bool ABootloaderIsPresent()
        {
            return CaldeRel.CaldeRel.BootloaderIsPresent(BootloaderVendorId, BootloaderProductId);
        }

        public async Task<UpgradeResult> UpgradeZMouse(string firmwareFilename, TimeSpan connectTimeout)
        {
            // Wait(0) takes the semaphore without blocking or returns false at once, so a
            // concurrent call gets UpgradeAlreadyInProgress instead of queueing. The try starts
            // after this point, so Release runs only when the semaphore was actually taken.
            if (!UpgradeInProgress.Wait(0))
            {
                return UpgradeResult.UpgradeAlreadyInProgress();
            }

            try
            {
                FirmwareProgress?.Invoke(this, new FirmwareUpdateProgressEventArgs { State = FirmwareUpgradeState.WaitingForBootloader });
                var waited = Stopwatch.StartNew();
                // Elapsed is checked before each delay. With a 2 s timeout, the bootloader is
                // probed at about 0, 0.5, 1, 1.5 and 2 s before failing, and a zero timeout still
                // probes once.
                while (!ABootloaderIsPresent())
                {
                    if (waited.Elapsed >= connectTimeout)
                    {
                        return UpgradeResult.FailureConnectingToBootloader($"No bootloader found within {connectTimeout}");
                    }
                    await Task.Delay(BootloaderPollInterval);
                }

                FirmwareProgress?.Invoke(this, new FirmwareUpdateProgressEventArgs { State = FirmwareUpgradeState.WaitingForUsbSettle });
                await Task.Delay(UsbSettleTime);

                CaldeRel.CaldeRel caldeRel;
                try
                {
                    // A connect exception becomes FailureConnectingToBootloader carrying its
                    // message. From here on, the using block disposes the connection on every
                    // return path.
                    caldeRel = CaldeRel.CaldeRel.Connect(BootloaderVendorId, BootloaderProductId);
                }
                catch (Exception ex)
                {
                    return UpgradeResult.FailureConnectingToBootloader(ex.Message);
                }

                using (caldeRel)
                {
                    byte[] serialNumber;
                    byte[] uniqueId;
                    try
                    {
                        serialNumber = await caldeRel.ReadSerialAsync();
                        // The unique id is read over a second Blfwk connection that
                        // ReadUniqueIdAsync opens and closes while the CaldeRel connection stays
                        // open. A failure in either read is reported as FailureReadingSerial.
                        uniqueId = await ReadUniqueIdAsync();
                    }
                    catch (Exception ex)
                    {
                        return UpgradeResult.FailureReadingSerial(ex.Message);
                    }

                    // This call has no try, so an exception from it reaches the caller after only
                    // the connection disposal and the semaphore release have run.
                    var keyResult = await KeyService.GetSecurityInfoFromServer(uniqueId, serialNumber);
                    if (!keyResult.Succeeded)
                    {
                        return keyResult;
                    }
                    // The key is read back from KeyService after the call, not from keyResult, and
                    // the same key is used both to unlock and to flash.
                    var unlockKey = KeyService.MostRecentUnlockKeyRetrieved;

                    try
                    {
                        // Unlocking is attempted only when the mouse reports itself locked;
                        // UpdateAsync receives the key either way.
                        if (await caldeRel.IsLockedAsync())
                        {
                            await caldeRel.UnlockMouseAsync(unlockKey);
                        }
                    }
                    catch (Exception ex)
                    {
                        return UpgradeResult.FailedToUnlock(ex.Message);
                    }

                    // The handler re-raises each connection event with this manager as sender.
                    // Keeping it in a variable lets the finally remove this exact delegate whether
                    // flashing succeeds or throws.
                    EventHandler<FirmwareUpdateProgressEventArgs> handOn = (sender, args) => FirmwareProgress?.Invoke(this, args);
                    caldeRel.FirmwareProgress += handOn;
                    try
                    {
                        // Path.GetRandomFileName only builds a name inside the temp folder and
                        // creates no file here.
                        await caldeRel.UpdateAsync(firmwareFilename, unlockKey, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
                    }
                    catch (Exception ex)
                    {
                        return UpgradeResult.FailureInstallingFirmware(ex.Message);
                    }
                    finally
                    {
                        caldeRel.FirmwareProgress -= handOn;
                    }
                }

                // Success is returned only after the using block has disposed the connection.
                return UpgradeResult.Success;
            }
            finally
            {
                // This release runs on every path out of the try, including each early failure
                // return and any propagated exception.
                UpgradeInProgress.Release();
            }
        }

        /// <summary>
        /// The bootloader reports the unique id as two words of its UniqueDeviceId property, given here high byte first
        /// </summary>
        private static async Task<byte[]> ReadUniqueIdAsync()
        {
            IntPtr handle;
            // One buffer collects error text from both Connect and GetProperty, and its content is
            // put into the thrown exception messages.
            var message = new StringBuilder(MaxErrorLen);
            // Connect counts as successful only when it returns exactly 1. Any other value throws
            // with the collected text, and no handle then exists to disconnect.
            if (Blfwk.Connect(out handle, BootloaderVendorId, BootloaderProductId, message, MaxErrorLen) != 1)
            {
                throw new Exception(message.ToString());
            }

            try
            {
                int[] words = null;
                // The lambda captures words as its out target, so after InvokeWithRetriesAsync
                // returns, words holds whatever the last GetProperty call wrote.
                var success = await Blfwk.InvokeWithRetriesAsync(nameof(Blfwk.GetProperty),
                                                                 (msg, maxErrorLen) => Blfwk.GetProperty(handle, BootloaderProperty.UniqueDeviceId, out words, msg, maxErrorLen), message);
                if (!success)
                {
                    throw new Exception($"Failed while reading unique id : \n{message}");
                }
                // Each 32-bit word is split high byte first, and the casts keep only the low 8
                // bits of each shift, so words 0x11223344 and 0x55667788 give bytes 11 22 33 44 55
                // 66 77 88.
                return words.SelectMany(w => new[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w }).ToArray();
            }
            finally
            {
                // The handle is disconnected on success and on failure, once Connect has produced
                // it.
                Blfwk.Disconnect(handle);
            }
        }
    }
}
