/*
 * Opens and closes the application's popup windows, each owned by the main window. Most bind to
 * the main window's DataContext; the debug window and the input-action window bind to objects
 * passed in. Each tracked popup kind has one field for its latest instance, and Show closes that
 * instance before creating a new one, so one window of each kind is tracked. Some kinds block in
 * ShowDialog until closed, while progress, memory, calibration and update-check windows use Show
 * and return at once. The class also builds file dialogs for configuration and firmware files and
 * hands out a lazily created shared instance through Current.
 */
using Microsoft.Win32;
using QuasaNo.Models;
using QuasaNo.Views.Popups;
using System.Windows;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Services
{
    public class WindowService : IWindowService
    {
        /// <summary>
        /// Backing field for Current; it is created on first access without any locking.
        /// </summary>
        private static IWindowService _windowService;

        private CheckForDriverUpdateWindow _checkForDriverUpdateWindow;
        private DriverIntroductionWindow _driverIntroductionWindow;
        private EditInputActionWindow _editInputActionWindow;
        private FirmwareNeedsDowngradeWindow _firmwareNeedsDowngradeWindow;
        private MemoryExceededWindow _memoryExceededWindow;
        private NewDriverReleaseWindow _newDriverReleaseWindow;
        private NewFirmwareReleaseWindow _newFirmwareReleaseWindow;
        private NoMouseDetectedWindow _noMouseDetectedWindow;
        private UpgradeProgressWindow _upgradeProgressWindow;
        private CalibrationProgressWindow _calibrationProgressWindow;
        
        /// <summary>
        /// One debug window is created with the service and reused; each call only updates its
        /// owner and DataContext before showing it.
        /// </summary>
        public DebugOutputWindow DebugOutputWindow { get; set; } = new DebugOutputWindow();
        
        /// <summary>
        /// Instances created directly with new are separate from the one returned here.
        /// </summary>
        public static IWindowService Current => _windowService ?? (_windowService = new WindowService());

        public void ShowDebugOutputWindow(object debugOutputViewModel)
        {
            DebugOutputWindow.Owner = Application.Current.MainWindow;
            DebugOutputWindow.DataContext = debugOutputViewModel;
            DebugOutputWindow.Show();
        }

        /// <summary>
        /// The previous instance is closed first. ShowDialog then blocks until the window is closed
        /// by the user or by CloseFirmwareNeedsDowngradeWindowDialog, which must be called from
        /// code that runs while the dialog is open.
        /// </summary>
        public void ShowFirmwareNeedsDowngradeWindowDialog()
        {
            _firmwareNeedsDowngradeWindow?.Close();
            _firmwareNeedsDowngradeWindow = new FirmwareNeedsDowngradeWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _firmwareNeedsDowngradeWindow.ShowDialog();
        }

        /// <summary>
        /// Does nothing if none was ever shown. The field keeps pointing at the closed window
        /// afterwards.
        /// </summary>
        public void CloseFirmwareNeedsDowngradeWindowDialog()
        {
            _firmwareNeedsDowngradeWindow?.Close();
        }

        public void ShowDriverIntroductionWindowDialog()
        {
            _driverIntroductionWindow?.Close();
            _driverIntroductionWindow = new DriverIntroductionWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _driverIntroductionWindow.ShowDialog();
        }

        public void CloseDriverIntroductionWindowDialog()
        {
            _driverIntroductionWindow?.Close();
        }

        /// <summary>
        /// Opens in the public settings folder, with the filter limited to .spcf and labelled with
        /// the localized type name.
        /// </summary>
        public OpenFileDialog GetUserConfigOpenFileDialog()
        {
            return new OpenFileDialog
            {
                DefaultExt = ".spcf",
                Filter = $"{DisplayStrings.TelbedexConfigurationFileType} (*.spcf)|*.spcf",
                InitialDirectory = FileService.PublicTelbedexSettingsFolderPath
            };
        }

        public SaveFileDialog GetUserConfigSaveFileDialog()
        {
            return new SaveFileDialog
            {
                DefaultExt = ".spcf",
                Filter = $"{DisplayStrings.TelbedexConfigurationFileType} (*.spcf)|*.spcf",
                InitialDirectory = FileService.PublicTelbedexSettingsFolderPath
            };
        }

        /// <summary>
        /// This window is not kept in a field, so every call opens another one and this class
        /// cannot close it later. The owner is passed through the constructor.
        /// </summary>
        public void ShowFirmwareUpgradeWindow()
        {
            var mainWindow = Application.Current.MainWindow;
            var upgradeFirmwareWindow = new UpgradeFirmwareWindow(mainWindow);
            upgradeFirmwareWindow.Show();
            upgradeFirmwareWindow.Focus();
        }

        /// <summary>
        /// No initial directory is set, so the dialog's default location applies.
        /// </summary>
        public OpenFileDialog GetFirmwareOpenFileDialog()
        {
            return new OpenFileDialog
            {
                DefaultExt = ".hex",
                Filter = "Intel Hex Files (*.hex)|*.hex"
            };
        }

        public void ShowNewDriverReleaseWindowDialog()
        {
            _newDriverReleaseWindow?.Close();
            _newDriverReleaseWindow = new NewDriverReleaseWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _newDriverReleaseWindow.ShowDialog();
        }

        public void CloseNewDriverReleaseWindowDialog()
        {
            _newDriverReleaseWindow?.Close();
        }

        public void ShowNewFirmwareReleaseWindowDialog()
        {
            _newFirmwareReleaseWindow?.Close();
            _newFirmwareReleaseWindow = new NewFirmwareReleaseWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _newFirmwareReleaseWindow.ShowDialog();
        }

        public void CloseNewFirmwareReleaseWindowDialog()
        {
            _newFirmwareReleaseWindow?.Close();
        }

        public void ShowNoMouseDetectedWindowDialog()
        {
            _noMouseDetectedWindow?.Close();
            _noMouseDetectedWindow = new NoMouseDetectedWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _noMouseDetectedWindow.ShowDialog();
        }

        public void CloseNoMouseDetectedWindowDialog()
        {
            _noMouseDetectedWindow?.Close();
        }

        /// <summary>
        /// Show returns at once, so the caller keeps working while progress is displayed and can
        /// later query or close the window.
        /// </summary>
        public void ShowUpgradeProgressWindowDialog()
        {
            _upgradeProgressWindow?.Close();
            _upgradeProgressWindow = new UpgradeProgressWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _upgradeProgressWindow.Show();
        }

        public void CloseUpgradeProgressWindowDialog()
        {
            _upgradeProgressWindow?.Close();
        }

        /// <summary>
        /// False when none has been created, or when the last one is closed or hidden, since
        /// IsVisible is then false.
        /// </summary>
        public bool IsUpgradeProgressWindowDialogDisplayed()
        {
            return _upgradeProgressWindow != null && _upgradeProgressWindow.IsVisible;
        }

        public void ShowTiltCalibrationProgressWindowDialog()
        {
            _calibrationProgressWindow?.Close();
            _calibrationProgressWindow = new CalibrationProgressWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _calibrationProgressWindow.Show();
        }

        /// <summary>
        /// Unlike the other Close methods, this one also clears the field. The next Show then finds
        /// null and skips Close.
        /// </summary>
        public void CloseTiltCalibrationProgressWindowDialog()
        {
            _calibrationProgressWindow?.Close();
            _calibrationProgressWindow = null;
        }

        public void ShowMemoryExceededWindowDialog()
        {
            _memoryExceededWindow?.Close();
            _memoryExceededWindow = new MemoryExceededWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _memoryExceededWindow.Show();
        }

        public void CloseMemoryExceededWindowDialog()
        {
            _memoryExceededWindow?.Close();
        }

        public void ShowCheckForDriverUpdateWindowDialog()
        {
            _checkForDriverUpdateWindow?.Close();
            _checkForDriverUpdateWindow = new CheckForDriverUpdateWindow
                {Owner = Application.Current.MainWindow, DataContext = Application.Current.MainWindow.DataContext};
            _checkForDriverUpdateWindow.Show();
        }

        public void CloseCheckForDriverUpdateWindowDialog()
        {
            _checkForDriverUpdateWindow?.Close();
        }
        
        /// <summary>
        /// Binds the window to the given mapping rather than the main window's DataContext, and
        /// blocks until it is closed.
        /// </summary>
        public void ShowInputActionWindowDialog(ActionMapping actionMapping)
        {
            _editInputActionWindow?.Close();
            _editInputActionWindow = new EditInputActionWindow
                {Owner = Application.Current.MainWindow, DataContext = actionMapping};
            _editInputActionWindow.ShowDialog();
        }

        public void CloseInputActionWindowDialog()
        {
            _editInputActionWindow?.Close();
        }
    }
}
