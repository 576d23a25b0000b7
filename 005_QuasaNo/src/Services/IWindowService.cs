/*
 * Declares window and dialog management: most dialogs have paired show and close methods, while
 * file dialogs from Microsoft.Win32 are returned to the caller instead of being shown.
 */
using Microsoft.Win32;
using QuasaNo.Models;
using QuasaNo.Views.Popups;

namespace QuasaNo.Services
{
    public interface IWindowService
    {
        /// <summary>
        /// The debug output window is exposed as a property and shown with a view model passed as
        /// object.
        /// </summary>
        DebugOutputWindow DebugOutputWindow { get; }
        void CloseFirmwareNeedsDowngradeWindowDialog();
        void CloseInputActionWindowDialog();
        void CloseNewDriverReleaseWindowDialog();
        void CloseNewFirmwareReleaseWindowDialog();
        void CloseNoMouseDetectedWindowDialog();
        void CloseUpgradeProgressWindowDialog();
        void CloseTiltCalibrationProgressWindowDialog();
        /// <summary>
        /// Returns OpenFileDialog and SaveFileDialog instances rather than chosen paths.
        /// </summary>
        OpenFileDialog GetFirmwareOpenFileDialog();
        OpenFileDialog GetUserConfigOpenFileDialog();
        SaveFileDialog GetUserConfigSaveFileDialog();
        void ShowDebugOutputWindow(object debugOutputViewModel);
        void ShowFirmwareNeedsDowngradeWindowDialog();
        /// <summary>
        /// The firmware upgrade window has a show method but no matching close method here.
        /// </summary>
        void ShowFirmwareUpgradeWindow();
        /// <summary>
        /// The input action dialog receives the action mapping it is opened for.
        /// </summary>
        void ShowInputActionWindowDialog(ActionMapping actionMapping);
        void ShowNewDriverReleaseWindowDialog();
        void ShowNewFirmwareReleaseWindowDialog();
        void ShowNoMouseDetectedWindowDialog();
        void ShowUpgradeProgressWindowDialog();
        void ShowTiltCalibrationProgressWindowDialog();
        void ShowMemoryExceededWindowDialog();
        void CloseMemoryExceededWindowDialog();
        void ShowCheckForDriverUpdateWindowDialog();
        void CloseCheckForDriverUpdateWindowDialog();
        void ShowDriverIntroductionWindowDialog();
        void CloseDriverIntroductionWindowDialog();
        /// <summary>
        /// Reports whether the upgrade progress dialog is currently displayed.
        /// </summary>
        bool IsUpgradeProgressWindowDialogDisplayed();
    }
}
