/*
 * Declares the device-facing contract: connection tracking, firmware upgrade, tilt calibration,
 * configuration transfer, resets and system queries. Most operations are asynchronous and return
 * result objects or success flags.
 */
using System.Threading.Tasks;
using ZMouseApi.Reports;
using ZMouseApi.Results;
using ZMouseCalibrator;
using ZUpgradeManager;

namespace QuasaNo.Services
{
    public interface IMouseService
    {
        bool IsMouseConnected { get; }
        Task CheckForConnectedMouse();
        void DisconnectFromMouseInstance();
        /// <summary>
        /// Connection attempts are started and stopped through separate calls, while
        /// IsMouseConnected exposes the current state.
        /// </summary>
        void StartTryingToConnectToMouse();
        void StopTryingToConnectToMouse();
        Task<UpgradeResult> UpgradeFirmwareAsync();
        Task<CalibrationResult> CalibrateTiltAsync();
        Task ResetConfiguration();
        Task UpdateMouseMemoryUsed(byte[] configBytes);
        /// <summary>
        /// Configuration bytes are sent to RAM here, while persisting RAM to flash is the separate
        /// SaveRamToFlash call.
        /// </summary>
        Task<CommandResult> SetRamConfigData(byte[] bytes);
        Task<bool> SaveRamToFlash();
        /// <summary>
        /// System information and the build id are returned synchronously, unlike the other device
        /// queries.
        /// </summary>
        SystemInformation GetSystemInformation();
        Task<bool> HasMouseBeenFactoryReset();
        Task<bool> HasMouseHadConfigWrittenToFlash();
        Task<bool> ShouldPromptToResaveConfig();
        int GetBuildIdNumber();
    }
}
