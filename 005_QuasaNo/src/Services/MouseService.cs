/*
 * Manages a single connection to the mouse device and relays its activity to the rest of the
 * application through Prism events. A one-second dispatcher timer, armed by
 * StartTryingToConnectToMouse, calls CheckForConnectedMouse on each tick. That method pauses
 * polling and tries to open the first available device. On success it wires device events, sets
 * reporting options and publishes MouseConnectedEvent; on failure it logs devices it cannot open,
 * then either reports a bootloader or resumes polling. DisconnectFromMouseInstance undoes that
 * wiring and clears _zeeMouse, the only state IsMouseConnected reads, and most other methods send
 * commands to the open device and assume it exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Text.RegularExpressions;

using log4net;
using Prism.Events;

using QuasaNo.Events;
using ZMouseApi;
using ZMouseApi.LowLevel;
using ZMouseApi.Reports;
using ZMouseApi.Results;
using ZMouseCalibrator;
using ZMouseConfig.Types;
using ZMouseUI.WpfInfrastructure;
using ZUpgradeManager;
using CaldeRel;

namespace QuasaNo.Services
{
   public class MouseService : IMouseService
   {
      private readonly IEventAggregator _eventAggregator;
      private readonly DispatcherTimer _mouseConnectionPollingTimer;
      private readonly IProfileService _profileService;

      private readonly IZUpgradeManager _zUpgradeManager;
      private readonly IZMouseCalibrator _zCalibrator;

      private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      /// <summary>
      /// Null means no connection; set only in CheckForConnectedMouse and cleared only in
      /// DisconnectFromMouseInstance.
      /// </summary>
      private ZeeMouseInstance _zeeMouse;

      /// <summary>
      /// Records whether connection attempts are wanted; CheckForConnectedMouse does nothing while
      /// it is false, even if called directly.
      /// </summary>
      private bool PollingTimerActive
      {
         get;
         set;
      }

      /// <summary>
      /// Progress handlers stay subscribed for the service's lifetime, and the timer starts
      /// disabled so nothing polls until StartTryingToConnectToMouse is called.
      /// </summary>
      public MouseService(IEventAggregator eventAggregator, IZUpgradeManager zUpgradeManager, IProfileService profileService, IZMouseCalibrator zMouseCalibrator)
      {
         _eventAggregator = eventAggregator;
         _zUpgradeManager = zUpgradeManager;
         _profileService = profileService;
         _zCalibrator = zMouseCalibrator;

         _zUpgradeManager.FirmwareProgress += FirmwareProgressChanged;
         _zCalibrator.CalibrationProgress += CalibrationProgressChanged;

         _mouseConnectionPollingTimer = new DispatcherTimer
         {
            Interval = TimeSpan.FromMilliseconds(1000),
            IsEnabled = false
         };
         _mouseConnectionPollingTimer.Tick += PollingTickCheckForConnectedMouse;
      }

      public bool IsMouseConnected
      {
         get { return _zeeMouse != null; }
      }

      public void StartTryingToConnectToMouse()
      {
         // The flag is set even when the timer is not started, so a later direct call to
         // CheckForConnectedMouse still runs.
         PollingTimerActive = true;
         if (!_mouseConnectionPollingTimer.IsEnabled && !IsMouseConnected)
         {
            _mouseConnectionPollingTimer.Start();
         }
      }

      /// <summary>
      /// Besides ending polling, this drops any open connection, which publishes
      /// MouseDisconnectedEvent.
      /// </summary>
      public void StopTryingToConnectToMouse()
      {
         PollingTimerActive = false;
         _mouseConnectionPollingTimer.Stop();
         if (IsMouseConnected)
         {
            DisconnectFromMouseInstance();
         }
      }

      public async Task CheckForConnectedMouse()
      {
         if (PollingTimerActive)
         {
            // Clearing the flag and stopping the timer before the await makes ticks or calls
            // arriving during device creation return immediately; it also closes any existing
            // instance before _zeeMouse is replaced.
            StopTryingToConnectToMouse();
            _zeeMouse = await ZeeMouseInstance.CreateFirstAvailableMouseOrDefault();

            if (IsMouseConnected)
            {
               _zeeMouse.DebugLogArrived += ZeeMouseOnDebugLogArrived;
               // The device can already be flagged as removed when opened; routing through
               // ZeeMouseRemoved disconnects it and restarts polling instead of publishing a
               // connection.
               if (_zeeMouse.MouseRemoved)
               {
                  ZeeMouseRemoved(_zeeMouse, new EventArgs());
               }
               else
               {
                  _zeeMouse.CurrentProfileChange += _profileService.ZeeMouseProfileChanged;
                  _zeeMouse.ZeeMouseRemoved += ZeeMouseRemoved;

                  // Failures of these option calls are only logged, so the connection still
                  // completes and MouseConnectedEvent is still published.
                  var setOptionsResult = await _zeeMouse.SetOptionAsync(SetOptionCommand.EventsGroup.InputEnable(false, false));
                  if (setOptionsResult.Result != GeneralControlResult.Success)
                  {
                     Log.Error($"Failed to set user input reports to off: {Enum.GetName(typeof(GeneralControlResult), setOptionsResult.Result)}");
                  }

                  var setDebug = await _zeeMouse.SetOptionAsync(SetOptionCommand.SystemGroup.DebugEnable(true));
                  if (setDebug.Result != GeneralControlResult.Success)
                  {
                     Log.Error($"Failed to set debug reports to on: {Enum.GetName(typeof(GeneralControlResult), setDebug.Result)}");
                  }

                  var resetResult = await _zeeMouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.SystemGroup.ResetInformation);
                  // At least three payload bytes are required because the log line reads indexes 0
                  // to 2; a successful result with fewer bytes goes to the error branch.
                  if (resetResult.Result == GeneralControlResult.Success && resetResult.DataPayload.Count >= 3)
                  {
                     Log.Info($"Mouse Reset Information: 0x{resetResult.DataPayload[0]:x2} 0x{resetResult.DataPayload[1]:x2} 0x{resetResult.DataPayload[2]:x2}");
                  }
                  else
                  {
                     Log.Error($"Failed to get Reset Information: {Enum.GetName(typeof(GeneralControlResult), resetResult.Result)}");
                  }

                  _eventAggregator.GetEvent<MouseConnectedEvent>().Publish();
               }
            }
            else
            {
               // No instance could be created, so devices matching the vendor and product ids are
               // listed to log any that are present but could not be opened.
               var devices = ZeeDeviceLowLevel.GetAllEnumeratedDevices(ZeeMouseInstance.TelbedexVid, ZeeMouseInstance.ZeePid).ToArray();
               if (devices.Any())
               {
                  Log.Warn("***********************ZDevices found that we can not connect to **************************");
                  foreach (var d in devices)
                  {
                     Log.Warn($" {d}");
                  }
                  Log.Warn("*******************************************************************************************");
               }

               // When a bootloader is present, polling stays stopped after the event is published;
               // otherwise the flag is set again and the timer restarts.
               if (ZUpgradeManager.ZUpgradeManager.ABootloaderIsPresent())
               {
                  _eventAggregator.GetEvent<BootloaderDetectedEvent>().Publish();
               }
               else
               {
                  StartTryingToConnectToMouse();
               }
            }
         }
      }

      /// <summary>
      /// Returns early when not connected, so repeated calls publish MouseDisconnectedEvent only
      /// once per connection.
      /// </summary>
      public void DisconnectFromMouseInstance()
      {
         if (!IsMouseConnected)
            return;

         _zeeMouse.CurrentProfileChange -= _profileService.ZeeMouseProfileChanged;
         _zeeMouse.DebugLogArrived -= ZeeMouseOnDebugLogArrived;
         _zeeMouse.ZeeMouseRemoved -= ZeeMouseRemoved;
         _zeeMouse.Close();
         _zeeMouse = null;

         _eventAggregator.GetEvent<MouseDisconnectedEvent>().Publish();
      }

      public async Task<UpgradeResult> UpgradeFirmwareAsync()
      {
         Log.Info("Starting firmware upgrade");
         // The file is looked up beside the entry assembly; if no directory can be derived,
         // Path.Combine with an empty string yields the relative name alone.
         var firmwareFile = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) ?? string.Empty, "ZMFW.hex");
         // The connection is closed before the upgrade starts, and this method does not reconnect
         // afterwards.
         DisconnectFromMouseInstance();

         WindowService.Current.ShowUpgradeProgressWindowDialog();
         var response = await _zUpgradeManager.UpgradeZMouse(firmwareFile, UiConstants.FirmwareUpgradeTimeout);
         Log.Info("Finished firmware update");
         return response;
      }

      public async Task<CalibrationResult> CalibrateTiltAsync()
      {
         Log.Info("Starting Tilt Calibration ");
         // The connection is closed before calibration, and this method does not reconnect
         // afterwards.
         DisconnectFromMouseInstance();
         var result = await _zCalibrator.DoCalibration();
         Log.Info("Finished Tilt Calibration");
         return result;
      }

      /// <summary>
      /// Requires an open connection; user data is cleared first and the device reset second.
      /// </summary>
      public async Task ResetConfiguration()
      {
         await _zeeMouse.ActionAsync(ActionCommand.SystemGroup.UserDataReset);
         await _zeeMouse.ActionAsync(ActionCommand.SystemGroup.Reset);
      }

      /// <summary>
      /// Example: 512 config bytes with flash and RAM limits of 4096 and 2048 give 512 / 2048 * 100
      /// = 25 percent; the smaller limit is used and the cast avoids integer division.
      /// </summary>
      public async Task UpdateMouseMemoryUsed(byte[] configBytes)
      {
         if (!IsMouseConnected)
            return;

         var result = await _zeeMouse.GetOptionAsync<ConfigDataInfoResult>(GetOptionCommand.UserConfigurationGroup.ConfigDataInfo);
         if (result.Result == GeneralControlResult.Success)
         {
            var minSize = (double)Math.Min(result.MaxFlashConfigSize, result.MaxRamConfigSize);
            var percentUsed = (configBytes.Length / minSize) * 100;

            _eventAggregator.GetEvent<MemoryUsedOnMouseChangedEvent>().Publish(percentUsed);
         }
         else
         {
            Log.Error($"In UpdateMouseMemoryUsed Failed to get Config Data Info: {Enum.GetName(typeof(GeneralControlResult), result.Result)} {result.Exception}");
         }
      }

      /// <summary>
      /// Requires an open connection; the command result is passed back unchanged for the caller to
      /// check.
      /// </summary>
      public async Task<CommandResult> SetRamConfigData(byte[] bytes)
      {
         return await _zeeMouse.SetOptionAsync(SetOptionCommand.UserConfigurationGroup.RamConfigData(bytes));
      }

      /// <summary>
      /// Requires an open connection and reduces the action result to success or failure.
      /// </summary>
      public async Task<bool> SaveRamToFlash()
      {
         var result = await _zeeMouse.ActionAsync(ActionCommand.UserConfigurationGroup.SaveRamToFlash());
         return result.Result == GeneralControlResult.Success;
      }

      public SystemInformation GetSystemInformation()
      {
         return _zeeMouse.GetSystemInformation();
      }

      /// <summary>
      /// Takes the first run of six consecutive digits, so "abc1234567" gives 123456; with no such
      /// run it throws InvalidOperationException.
      /// </summary>
      public int GetBuildIdNumber()
      {
         var systemInformation = GetSystemInformation();
         var regex = new Regex(@"\d{6}");
         var match = regex.Match(systemInformation.FirmwareBuildId);
         if (match.Success)
         {
            return Int32.Parse(match.Value);
         }
         else
         {
            throw new InvalidOperationException("No match was found for a build ID number using the specified Regex pattern.");
         }
      }

      /// <summary>
      /// Returns false both when the device reports false and when the read fails, so callers
      /// cannot tell those cases apart.
      /// </summary>
      public async Task<bool> HasMouseBeenFactoryReset()
      {
         GetOptionBoolResult result = await _zeeMouse.GetOptionAsync<GetOptionBoolResult>(GetOptionCommand.SystemGroup.ForceUserConfigResetOccured);
         if (result.Result != GeneralControlResult.Success)
         {
            Log.Error($"Flash Config Data Read Failed: {Enum.GetName(typeof(GeneralControlResult), result.Result)}{result.Exception}");
         }

         return result.Result == GeneralControlResult.Success && result.PayloadValue;
      }

      /// <summary>
      /// True only when the read succeeds and the returned flash configuration payload is
      /// non-empty.
      /// </summary>
      public async Task<bool> HasMouseHadConfigWrittenToFlash()
      {
         GetOptionResult result = await _zeeMouse.GetOptionAsync<GetOptionResult>(GetOptionCommand.UserConfigurationGroup.FlashConfigData);
         if (result.Result != GeneralControlResult.Success)
         {
            Log.Error($"Flash Config Data Read Failed: {Enum.GetName(typeof(GeneralControlResult), result.Result)}{result.Exception}");
         }

         return result.Result == GeneralControlResult.Success && result.DataPayload.Count != 0;
      }

      /// <summary>
      /// Only builds numbered below FirstMouseVersionWithBootConfigExt check flash contents;
      /// GetBuildIdNumber can throw, and that exception reaches the caller.
      /// </summary>
      public async Task<bool> ShouldPromptToResaveConfig()
      {
         bool shouldPrompt;
         if (GetBuildIdNumber() < UiConstants.FirstMouseVersionWithBootConfigExt)
         {
            shouldPrompt = await HasMouseHadConfigWrittenToFlash();
         }
         else
         {
            shouldPrompt = false;
         }

         return shouldPrompt;
      }

      /// <summary>
      /// Republishes upgrade progress on the event aggregator so subscribers need no reference to
      /// the upgrade manager.
      /// </summary>
      private void FirmwareProgressChanged(object sender, FirmwareUpdateProgressEventArgs e)
      {
         _eventAggregator.GetEvent<FirmwareProgressChangedEvent>().Publish(e);
      }

      /// <summary>
      /// Republishes calibration progress on the event aggregator in the same way.
      /// </summary>
      private void CalibrationProgressChanged(object sender, CalibrationProgressEventArgs e)
      {
         _eventAggregator.GetEvent<CalibrationProgressChangedEvent>().Publish(e);
      }

      /// <summary>
      /// As an async void handler, any exception not caught here would escape to the dispatcher, so
      /// errors are logged and published as ExceptionOccuredEvent instead.
      /// </summary>
      private async void PollingTickCheckForConnectedMouse(object sender, EventArgs eventArgs)
      {
         try
         {
            // A tick already queued when the timer was stopped still arrives, and this check makes
            // it do nothing.
            if (_mouseConnectionPollingTimer.IsEnabled)
            {
               await CheckForConnectedMouse();
            }
         }
         catch (Exception ex)
         {
            Log.Error($"Error checking for connected mouse on tick: {ex}");
            _eventAggregator.GetEvent<ExceptionOccuredEvent>().Publish(ex);
         }
      }

      /// <summary>
      /// Trailing newlines are trimmed only for the log entry, while the debug window receives the
      /// text unchanged.
      /// </summary>
      private static void ZeeMouseOnDebugLogArrived(object sender, DebugLogging debugLogging)
      {
         Log.Debug($"MOUSELOG: {debugLogging.LogDataAsString.TrimEnd('\n')}");
         // Invoke runs the append synchronously on the UI thread; when there is no current
         // Application, the text is only logged.
         Application.Current?.Dispatcher.Invoke(() =>
         {
            WindowService.Current.DebugOutputWindow?.AppendText(debugLogging.LogDataAsString);
         });
      }

      private void ZeeMouseRemoved(object sender, EventArgs eventArgs)
      {
         // Only acts while connected, so a removal reported after a disconnect does not restart
         // polling a second time.
         if (IsMouseConnected)
         {
            DisconnectFromMouseInstance();
            _eventAggregator.GetEvent<MouseDisconnectedEvent>().Publish();
            // Polling resumes so the device is picked up again when it reappears.
            StartTryingToConnectToMouse();
         }
      }
   }
}
