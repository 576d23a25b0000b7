/*
 * Flashes mouse firmware from a file the user picks. Setup stops the owner's mouse service from
 * trying to reconnect, and closing the window starts those attempts again. Browse fills the file
 * name box. Upgrade is enabled only while that box names an existing file. Clicking Upgrade awaits
 * the manager's upgrade, and the manager's progress events move the progress bar. The outcome is
 * written to the status label. Setup wires up the handlers and OnClosed removes them.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Microsoft.Win32;
using QuasaNo.Services;
using QuasaNo.ViewModels;
using CaldeRel;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Resources;
using ZUpgradeManager;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for UpgradeFirmwareWindow.xaml
    /// </summary>
    public partial class UpgradeFirmwareWindow : Window
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected ZUpgradeManager.ZUpgradeManager UpgradeManager { get; }
        /// <summary>
        /// Passed as the connect timeout to every UpgradeZMouse call.
        /// </summary>
        protected readonly TimeSpan ConnectTimeout = UiConstants.FirmwareUpgradeTimeout;

        /// <summary>
        /// Blocks re-entry, so a click that arrives while an upgrade is being awaited does nothing.
        /// </summary>
        private bool UpgradeInProgress;
        
        public UpgradeFirmwareWindow(Window owner)
        {
            Owner = owner;
            InitializeComponent();

            UpgradeManager = new ZUpgradeManager.ZUpgradeManager();

            // Owner must be a MainWindow whose DataContext is a MainWindowViewModel, or the casts
            // in Setup and OnClosing throw.
            Setup();
        }

        protected void Setup()
        {
            ((MainWindowViewModel)((MainWindow)Owner).DataContext).MouseService.StopTryingToConnectToMouse();

            // Stays disabled until TextBoxFilename holds the path of a file that exists.
            ButtonUpgrade.IsEnabled = false;
            ProgressBar.Visibility = Visibility.Collapsed;

            ButtonBrowse.Click += ButtonBrowseOnClick;
            TextBoxFilename.TextChanged += TextBoxFilenameOnTextChanged;
            ButtonUpgrade.Click +=ButtonUpgradeOnClick;
            UpgradeManager.FirmwareProgress += UpgradeManagerOnFirmwareProgress;
            Closing += OnClosing;
        }

        /// <summary>
        /// Restarts the connection attempts that Setup stopped, whether or not an upgrade ran or
        /// succeeded.
        /// </summary>
        private void OnClosing(object o, CancelEventArgs cancelEventArgs)
        {
            ((MainWindowViewModel)((MainWindow)Owner).DataContext).MouseService.StartTryingToConnectToMouse();
        }

        private void UpgradeManagerOnFirmwareProgress(object o, FirmwareUpdateProgressEventArgs firmwareUpdateProgressEventArgs)
        {
            // Dispatcher.Invoke runs the update on the window's UI thread and waits for it, so the
            // ProgressBar can still be updated when the event is raised from another thread.
            Dispatcher.Invoke(() =>
            {
                ProgressBar.Value = firmwareUpdateProgressEventArgs.Percentage;
            });
        }

        private async void ButtonUpgradeOnClick(object o, RoutedEventArgs routedEventArgs)
        {
            if (!UpgradeInProgress)
            {
                UpgradeInProgress = true;
                try
                {
                    Log.Info("Manual Upgrade Start");
                    LabelStatus.Content = string.Empty;
                    EnableControls(false);
                    ProgressBar.Visibility = Visibility.Visible;
                    ProgressBar.Value = 0;
                    // While this awaits, the UI stays responsive and progress events keep updating
                    // the bar.
                    UpgradeResult result = await UpgradeManager.UpgradeZMouse(TextBoxFilename.Text, ConnectTimeout);

                    // A failed result shows as "Failure ", then Message, then "  : ", then
                    // ResultString.
                    LabelStatus.Content = result.Succeeded ? "Success" : $"Failure {result.Message}  : {result.ResultString}";

                    Log.Info($"Manual Upgrade  : {LabelStatus.Content}");
                }
                catch (Exception ex)
                {
                    // An exception is shown only in the label and is not logged here.
                    LabelStatus.Content = $"{DisplayStrings.SomethingWentWrongLabel}: {ex.Message}";
                }
                finally
                {
                    // Runs after success, failure or an exception, so the controls never stay
                    // disabled.
                    EnableControls(true);
                }

                UpgradeInProgress = false;
            }
        }

        private void TextBoxFilenameOnTextChanged(object o, TextChangedEventArgs textChangedEventArgs)
        {
            // Checked again on every text change, so an empty or partly typed path disables
            // Upgrade.
            ButtonUpgrade.IsEnabled = System.IO.File.Exists(TextBoxFilename.Text);
        }

        private void ButtonBrowseOnClick(object o, RoutedEventArgs routedEventArgs)
        {
            OpenFileDialog dialog = WindowService.Current.GetFirmwareOpenFileDialog();

            // ShowDialog returns false or null when the user cancels, and the file name is then
            // left as it was.
            if (dialog.ShowDialog() != true) return;


            if (!string.IsNullOrWhiteSpace(dialog.FileName))
            {
                TextBoxFilename.Text = dialog.FileName;
            }
        }

        private void EnableControls(bool isEnabled)
        {
            TextBoxFilename.IsEnabled = isEnabled;
            ButtonBrowse.IsEnabled = isEnabled;
            ButtonUpgrade.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Removing the progress subscription means UpgradeManager no longer holds a reference to
        /// this window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ButtonBrowse.Click -= ButtonBrowseOnClick;
            TextBoxFilename.TextChanged -= TextBoxFilenameOnTextChanged;
            ButtonUpgrade.Click -= ButtonUpgradeOnClick;
            UpgradeManager.FirmwareProgress -= UpgradeManagerOnFirmwareProgress;
            Closing -= OnClosing;
        }
    }
}
