/*
 * Runs a fixed recalibration sequence on a single attached mouse and reports each stage through a
 * progress event carrying a percentage and a state. It reads the mouse's CPU id and force
 * calibration data, saves that data to a local file named after the CPU id, then erases the
 * factory-changeable area and resets the mouse. After the reset it reconnects, checks that the CPU
 * id matches, writes back the saved force data and verifies it, deletes the file, calibrates the
 * IMU and resets again. The first failure returns a specific result code, and the connection open
 * at that point is closed. If a run stops after the erase, the file remains, and
 * CheckForBackUpFCalAndWrite can later restore it to a mouse with the matching CPU id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using ZMouseApi;
using ZMouseApi.Results;
using PCLStorage;
using System.IO;

namespace ZMouseCalibrator
{
    /// <summary>
    /// Holds no per-run fields, so each DoCalibration call keeps its CPU id and force data in
    /// locals.
    /// </summary>
    public class ZMouseCalibrator : IZMouseCalibrator
    {
        /// <summary>
        /// Start of every backup file name; the mouse's CPU id in hex follows it.
        /// </summary>
        private const string ForceCalPrefix = "TelbedexFCal";

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised at fixed percentages: 0, then 4, 8, 12 and 16 during the settle wait, then 20,
        /// 30, 50, 70, 80, 90 and 100.
        /// </summary>
        public event EventHandler<CalibrationProgressEventArgs> CalibrationProgress;

        /// <summary>
        /// Each step needs the previous one to succeed, and the backup file is written before
        /// anything on the mouse is erased. Device exceptions are not caught here; they pass to the
        /// caller after the finally blocks close the connection.
        /// </summary>
        public async Task<CalibrationResult> DoCalibration()
        {
            Log.Info("Beginning Z mouse cal");
            CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(0, CalibrationState.WaitingForStabilisation));

            //Before doing anything, make sure only one TRU mouse is plugged in, to prevent cross resetting them
            var allMice = ZeeMouseInstance.AllZeeProprietaryAddresses().ToList();
            // Returns before any device command is sent; zero mice passes this check and fails
            // later when connecting times out.
            if (allMice.Count > 1)
            {
                Log.Warn("More than one Z mouse plugged in");
                allMice.ForEach(s => Log.Warn(s));
                return CalibrationResult.MoreThanOneMouseDetected;
            }

            //Wait a few seconds to limit issues with the mouse firmware updater, since the usb composite device may be changing
            for (int i = 0; i < 4; i++)
            {
                await Task.Delay(1000);
                // Progress is 4, 8, 12 and then 16 after the four one-second waits, about four
                // seconds in all.
                CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs((i + 1) * 4, CalibrationState.WaitingForStabilisation));
            }
            
            CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(20, CalibrationState.ConnectingToMouse));
            // Up to 20 attempts about one second apart, giving null if none succeeds.
            var mouse = await CreateZMouseInstanceWithTimeoutOrNull();
            if (mouse == null)
            {
                Log.Warn("No Z mouse detected");
                return CalibrationResult.FailedToConnectToMouse;
            }
            Log.Info("Connected to Mouse");

            CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(30, CalibrationState.SavingForceCalibrationData));
            // Stays null when the mouse reports an error for the calibration read; null means
            // there is nothing to back up or restore.
            List<byte> forceCalData = null;
            // Assigned only on the success branch, and the failure branch returns, so it is always
            // set after the if/else.
            List<byte> cpuIdOfOriginalMouse;
            try
            {
                // The CPU id keys the backup file and is compared after the reset to confirm it is
                // the same mouse.
                var cpuidResult = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.SystemGroup.CpuUniqueId);
                if (cpuidResult.Result != GeneralControlResult.Success)
                {
                    Log.Error($"Failed to get CPUID: {Enum.GetName(typeof(GeneralControlResult), cpuidResult.Result)}");
                    if (cpuidResult.Result == GeneralControlResult.ClientException)
                        Log.Error(cpuidResult.Exception.Message);
                    return CalibrationResult.FailedToGetCpuId;
                }
                else
                    cpuIdOfOriginalMouse = cpuidResult.DataPayload;

                    var forceResult = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.ForceGroup.CalibrationData);
                // A device failure (FailureGeneral) is let through instead of failing; it leaves
                // forceCalData null, so the file write and the later restore are both skipped.
                if (forceResult.Result != GeneralControlResult.Success && forceResult.Result != GeneralControlResult.FailureGeneral)
                {
                    Log.Error($"Failed to get FCal Data: {Enum.GetName(typeof(GeneralControlResult), forceResult.Result)}");
                    if (forceResult.Result == GeneralControlResult.ClientException)
                        Log.Error(forceResult.Exception.Message);
                    return CalibrationResult.FailedToCheckCalibrationData;
                }
                if (forceResult.Result == GeneralControlResult.Success)
                {
                    // The backup is saved before the erase, so a failure at any later step leaves
                    // the data on disk for CheckForBackUpFCalAndWrite.
                    var success = await WriteForceCalDataToFile(cpuIdOfOriginalMouse.ToArray(), forceResult.DataPayload.ToArray());
                    if (!success)
                    {
                        Log.Error("Failed to write FCal data");
                        return CalibrationResult.FailedToWriteForceDataToFile;
                    }
                    // Set only after the file write succeeds, so a non-null value always has a
                    // backup on disk.
                    forceCalData = forceResult.DataPayload;
                }
                Log.Info("Read Calibration Data");

                //This can take awhile, but does not cause any cp firmware updater issue
                CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(50, CalibrationState.ErasingFactoryData));
                // Runs only after the backup step has succeeded or been skipped, so the force data
                // is never erased without a saved copy unless none was read.
                var resetAreaResult = await mouse.ActionAsync(ActionCommand.SystemGroup.FactoryChangeableDataReset);
                if (resetAreaResult.Result != GeneralControlResult.Success)
                {
                    Log.Error($"Failed to reset factory data area: {Enum.GetName(typeof(GeneralControlResult), resetAreaResult.Result)}");
                    if (resetAreaResult.Result == GeneralControlResult.ClientException)
                        Log.Error(resetAreaResult.Exception.Message);
                    return CalibrationResult.FailedToResetFactoryChangeableArea;
                }
                Log.Info("Erased Factory Data");
                
                //The next step can disrupt TRU, which could potentially do a firmware update
                CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(70, CalibrationState.WaitingForResetAndReconnection));

                // This reset drops the connection; the same CPU id is expected on reconnect.
                var softwareResetResult = await mouse.ActionAsync(ActionCommand.SystemGroup.Reset);
                if (softwareResetResult.Result != GeneralControlResult.Success)
                {
                    Log.Error($"Failed to reset mouse: {Enum.GetName(typeof(GeneralControlResult), softwareResetResult.Result)}");
                    if (softwareResetResult.Result == GeneralControlResult.ClientException)
                        Log.Error(softwareResetResult.Exception.Message);
                    return CalibrationResult.FailedToResetMouse;
                }
                // A short pause after the reset command before the handle is closed.
                await Task.Delay(500);
            }
            finally
            {
                // Runs on every way out of the try block, including early returns, so the first
                // handle is always released before the reconnect attempt.
                mouse.Close();
            }
            Log.Info("Waiting For Reconnect");
            
            //Wait for mouse to reconnect
            mouse = await CreateZMouseInstanceWithTimeoutOrNull();
            if (mouse == null)
            {
                Log.Warn("No Z mouse detected");
                return CalibrationResult.MouseNeverReconnectedAfterReset;
            }
            Log.Info("Reconnected to mouse - checking mouse identity");
            try
            {
                //This also validates we have the right mouse since we're not writing to it yet
                var cpuidResult = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.SystemGroup.CpuUniqueId);
                if (cpuidResult.Result != GeneralControlResult.Success)
                {
                    Log.Error($"Failed to get CPUID second time: {Enum.GetName(typeof(GeneralControlResult), cpuidResult.Result)}");
                    if (cpuidResult.Result == GeneralControlResult.ClientException)
                        Log.Error(cpuidResult.Exception.Message);
                    return CalibrationResult.FailedToGetCpuId;
                }
                // A byte-for-byte comparison. On a mismatch nothing is written to the new device,
                // and the backup file stays for the original mouse.
                if (!cpuIdOfOriginalMouse.SequenceEqual(cpuidResult.DataPayload))
                {
                    Log.Error($"Different Mouse detected after first reset: {string.Concat(cpuIdOfOriginalMouse.Select(b => b.ToString("x2")))} versus {string.Concat(cpuidResult.DataPayload.Select(b => b.ToString("x2")))}");
                    return CalibrationResult.DifferentMouseConnectedAfterReset;
                }

                CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(80, CalibrationState.WritingAndVerifyingForceCalibrationData));
                // Skipped when the first read got a device error; the erased mouse is then left
                // without restored force data.
                if (forceCalData != null)
                {
                    // Writes back the bytes held in memory, not the file; the file exists only for
                    // recovery.
                    var setForceDataResult =
                        await mouse.SetOptionAsync(SetOptionCommand.ForceGroup.CalibrationData(forceCalData.ToArray()));
                    if (setForceDataResult.Result != GeneralControlResult.Success)
                    {
                        Log.Error($"Failed to Write F Cal data: {Enum.GetName(typeof(GeneralControlResult), setForceDataResult.Result)}");
                        if (setForceDataResult.Result == GeneralControlResult.ClientException)
                            Log.Error(setForceDataResult.Exception.Message);
                        return CalibrationResult.FailedToWriteAndVerifyForceData;
                    }

                    //Validate the data got written
                    var getForceDataResult = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.ForceGroup.CalibrationData);
                    if (getForceDataResult.Result != GeneralControlResult.Success)
                    {
                        Log.Error($"Failed to read F Cal data for verify: {Enum.GetName(typeof(GeneralControlResult), getForceDataResult.Result)}");
                        if (getForceDataResult.Result == GeneralControlResult.ClientException)
                            Log.Error(getForceDataResult.Exception.Message);
                        return CalibrationResult.FailedToWriteAndVerifyForceData;
                    }
                    //and the data is the same
                    if (!forceCalData.SequenceEqual(getForceDataResult.DataPayload))
                    {
                        Log.Error($"F Cal data read back did not match that written");
                        Log.Error(string.Concat(forceCalData.Select(b => b.ToString("x2"))));
                        Log.Error(string.Concat(getForceDataResult.DataPayload.Select(b => b.ToString("x2"))));
                        return CalibrationResult.FailedToWriteAndVerifyForceData;
                    }
                    Log.Info("Wrote Calibration Data");
                }
                else
                {
                    Log.Info("Not writing F Cal data as none was read.");
                }

                // Reached only after the write and verify succeed, or when there was no data; a
                // failed delete is logged and the run goes on.
                await DeleteForceCalDataFile(cpuIdOfOriginalMouse.ToArray());

                CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(90, CalibrationState.CalibratingIMU));

                //Initiate calibration
                var calibrationResult = await mouse.ActionAsync(ActionCommand.ImuGroup.Calibrate);
                if (calibrationResult.Result != GeneralControlResult.Success)
                {
                    Log.Error($"Failed to calibrate IMU: {Enum.GetName(typeof(GeneralControlResult), calibrationResult.Result)}");
                    if (calibrationResult.Result == GeneralControlResult.ClientException)
                        Log.Error(calibrationResult.Exception.Message);
                    return CalibrationResult.FailedCalibrateImu;
                }
                Log.Info("Calibrated IMU");

                //Final reset and returning to base radio mode                
                var finalResetResult = await mouse.ActionAsync(ActionCommand.SystemGroup.Reset);
                if (finalResetResult.Result != GeneralControlResult.Success)
                {
                    Log.Error($"Failed to reset mouse second time: {Enum.GetName(typeof(GeneralControlResult), finalResetResult.Result)}");
                    if (finalResetResult.Result == GeneralControlResult.ClientException)
                        Log.Error(finalResetResult.Exception.Message);
                    return CalibrationResult.FailedToResetMouse;
                }
                await Task.Delay(500);
            }
            finally
            {
                // Releases the reconnected handle on success, on early returns and on exceptions
                // alike.
                mouse.Close();
            }

            CalibrationProgress?.Invoke(this, new CalibrationProgressEventArgs(100, CalibrationState.Complete));
            return CalibrationResult.Success;
        }

        /// <summary>
        /// Errors are logged and swallowed, so callers cannot tell whether the file is really gone.
        /// </summary>
        private async Task DeleteForceCalDataFile(byte[] cpuId)
        {
            try
            {
                var folder = await FileSystem.Current.GetFolderFromPathAsync(GetBackupFolderPath());
                var file = await folder.GetFileAsync(GenerateForceCalFileName(cpuId));
                await file.DeleteAsync();
            }
            catch (Exception e)
            {
                Log.Error($"Exception Deleting FCal data: {e.Message}");
            }
        }

        /// <summary>
        /// Returns false instead of throwing so that DoCalibration can map a storage failure to
        /// FailedToWriteForceDataToFile.
        /// </summary>
        private async Task<bool> WriteForceCalDataToFile(byte[] cpuId, byte[] data)
        {
            try
            {
                Directory.CreateDirectory(GetBackupFolderPath());
                var folder = await FileSystem.Current.GetFolderFromPathAsync(GetBackupFolderPath());
                // ReplaceExisting overwrites any earlier backup for the same CPU id, so each mouse
                // has at most one file.
                var file = await folder.CreateFileAsync(GenerateForceCalFileName(cpuId), CreationCollisionOption.ReplaceExisting);
                using (var outputStream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                    await outputStream.WriteAsync(data, 0, data.Length);
                return true;
            }
            catch (Exception e)
            {
                Log.Error($"Exception writing FCal data: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Lower-case two-digit hex per byte; for example a CPU id of 0x01, 0xAB gives
        /// TelbedexFCal01ab.cal.
        /// </summary>
        private string GenerateForceCalFileName(byte[] cpuId)
        {
            return $"{ForceCalPrefix}{string.Concat(cpuId.Select(b => b.ToString("x2")))}.cal"; 
        }

        private string GetBackupFolderPath()
        {
            // The write, delete and restore paths all use this path, so the backup is found across
            // runs for the same user.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuasaNo");
        }

        /// <summary>
        /// Exceptions and null results are both treated as "not yet" and retried, up to 20
        /// attempts; null is returned when all of them fail.
        /// </summary>
        private async Task<ZeeMouseInstance> CreateZMouseInstanceWithTimeoutOrNull()
        {
            TimeSpan retryPeriod = TimeSpan.FromMilliseconds(1000);
            int retryCount = 20;
            ZeeMouseInstance mouse = null; 
            while (mouse == null && retryCount > 0)
            {
                // Decremented before the attempt, so the logged count is the number of attempts
                // still left.
                retryCount--;
                try
                {
                    mouse = await ZeeMouseInstance.CreateFirstAvailableMouseOrDefault();
                }
                catch (Exception e)
                {
                    Log.Info($"Failed to connect to ZUSB protocol ({e.Message}) Retries left: {retryCount}");
                }
                // The delay also runs after a successful attempt, so even an immediate connection
                // returns after about one second.
                await Task.Delay(retryPeriod);
            }
            return mouse;
        }

        /// <summary>
        /// Uses an open handle supplied by the caller and never closes it. It looks up this mouse's
        /// backup by CPU id, writes it, verifies it and deletes the file only after the verify
        /// succeeds; on any failure the file is kept for a later try, and nothing is returned.
        /// </summary>
        public async Task CheckForBackUpFCalAndWrite(ZeeMouseInstance mouse)
        {
            var cpuidResult = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.SystemGroup.CpuUniqueId);

            if (cpuidResult.Result != GeneralControlResult.Success)
            {
                Log.Error($"Failed to read CPUID for F Cal backup check: {Enum.GetName(typeof(GeneralControlResult), cpuidResult.Result)}");
                if (cpuidResult.Result == GeneralControlResult.ClientException)
                    Log.Error(cpuidResult.Exception.Message);
                return;
            }

            try
            {
                var folder = await FileSystem.Current.GetFolderFromPathAsync(GetBackupFolderPath());
                var file = await folder.GetFileAsync(GenerateForceCalFileName(cpuidResult.DataPayload.ToArray()));
                using (var inputStream = await file.OpenAsync(PCLStorage.FileAccess.Read))
                {
                    if (inputStream == null)
                        return;

                    // Reads at most 200 bytes in a single call and trims the array to the count
                    // returned; for example a read of 64 bytes gives a 64-element array to write.
                    byte[] calData = new byte[200];
                    int bytesRead = await inputStream.ReadAsync(calData, 0, 200);
                    Array.Resize(ref calData, bytesRead);

                    var setForceDataResult =
                        await mouse.SetOptionAsync(SetOptionCommand.ForceGroup.CalibrationData(calData));
                    if (setForceDataResult.Result != GeneralControlResult.Success)
                    {
                        Log.Error($"Failed to Write F Cal data while recovering from file: {Enum.GetName(typeof(GeneralControlResult), setForceDataResult.Result)}");
                        if (setForceDataResult.Result == GeneralControlResult.ClientException)
                            Log.Error(setForceDataResult.Exception.Message);
                        return;
                    }

                    //Validate the data got written
                    var getForceDataResult = await mouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.ForceGroup.CalibrationData);
                    if (getForceDataResult.Result != GeneralControlResult.Success)
                    {
                        Log.Error($"Failed to read F Cal data for verify while recovering from file: {Enum.GetName(typeof(GeneralControlResult), getForceDataResult.Result)}");
                        if (getForceDataResult.Result == GeneralControlResult.ClientException)
                            Log.Error(getForceDataResult.Exception.Message);
                        return;
                    }
                    //and the data is the same
                    if (!calData.SequenceEqual(getForceDataResult.DataPayload))
                    {
                        Log.Error($"F Cal data read back did not match that written while recovering from file");
                        Log.Error(string.Concat(calData.Select(b => b.ToString("x2"))));
                        Log.Error(string.Concat(getForceDataResult.DataPayload.Select(b => b.ToString("x2"))));
                        return;
                    }
                }

                // Runs only after the verify passes; every earlier return leaves the backup in
                // place.
                await DeleteForceCalDataFile(cpuidResult.DataPayload.ToArray());
            }
            catch (Exception e)
            {
                // Any exception from the file or device calls ends the restore here, is logged
                // with the CPU id and is not rethrown.
                Log.Error($"Exception restoring F Cal from backup for {string.Concat(cpuidResult.DataPayload.Select(b => b.ToString("x2")))}");
                Log.Error(e.Message);
            }
        }
    }
}
