/*
 * Runs the main window of a desktop mouse-configuration tool by turning commands from the view and
 * Prism event-aggregator events into calls on the mouse, profile, configuration and file services.
 * Startup goes through OnWindowLoaded, which loads the saved or starter configuration, selects the
 * active profile, reads the release channel, starts connection attempts and checks for a driver
 * update. Each MouseConnectedEvent runs the firmware build check, the factory-reset check and the
 * calibration prompt, then sends the user configuration when IsConnectToMouseChecked allows it.
 * Driver updates, firmware upgrades, tilt calibration and channel switching are async flows that
 * catch their own exceptions and report them through interaction requests or WindowService
 * dialogs. Profile state lives in ProfileService and is only mirrored here by raising property
 * notifications again.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using log4net;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using Prism.Regions;
using JallaRex.Client;
using TormeVex.Common.DeviceRegistryService.QueryResults;
using TormeVex.Common.DeviceRegistryService.StatusCodes;
using QuasaNo.Events;
using QuasaNo.Models;
using QuasaNo.Models.CompositeOutputActions;
using QuasaNo.Properties;
using QuasaNo.Services;
using QuasaNo.Views;
using CaldeRel;
using ZMouseCalibrator;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure.Models;
using ZMouseUI.WpfInfrastructure.Models.InputActions;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZUpgradeManager;
using MessageBox = System.Windows.MessageBox;
using DisplayStrings = ZMouseUI.WpfInfrastructure.Resources.DisplayStrings;
using Application = System.Windows.Application;
using IOPath = System.IO.Path;

#endregion

namespace QuasaNo.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        /// <summary>
        /// Logger named after the declaring type, so entries from this view model can be told apart
        /// in the log4net output.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The environment variable named by SecurityKeyService.DeviceServiceUrlVariable overrides
        /// the device service base address, and the built-in address is used when it is unset. It
        /// is read on every access, so each DeviceServiceClient created later picks up the current
        /// value.
        /// </summary>
        private static string DeviceServiceApiUrl => Environment.GetEnvironmentVariable(SecurityKeyService.DeviceServiceUrlVariable) ?? "https://devices.vendor.example/api";
        /// <summary>
        /// Firmware build id this app ships with. CheckFirmwareVersionAndHasDisplayedUpgradeWindow
        /// compares the mouse's reported build id against it, and Title shows it on the alpha and
        /// beta channels.
        /// </summary>
        private const int CurrentDeviceVersion = UiConstants.DesiredBuildId;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFileService _fileService;
        private readonly IRegionManager _regionManager;
        private readonly IConfigurationService _configurationService;
        private ActionMappingFilterButton _allInputActionsButton;
        private List<ActionMappingFilterButton> _columnOneMousePositionButtons;
        private List<ActionMappingFilterButton> _columnZeroMousePositionButtons;
        private ActionMappingFilter _currentActionMappingFilter;
        private string _currentViewName;
        private bool _finishedUpgradingFirmware = false;
        private bool _hasDriverUpdateAvailable;
        /// <summary>
        /// Set by OnConfigurationChanged. It is cleared only when SaveUserConfigurationAsync
        /// reports a successful send, so a skipped or failed send leaves it raised.
        /// </summary>
        private bool _hasUnsavedConfigurationChanges;
        private bool _isAddProfilePopupOpen;
        private bool _isCheckingForDriverUpdates;
        private bool _isFirmwareDowngradeRequired;
        private bool _isFirmwareUpdateRequired;
        private bool _isMemoryExceeded;
        private ChannelSetting _channelSetting = new ChannelSetting();
        /// <summary>
        /// Set after a successful firmware upgrade when the mouse asked for a re-save before the
        /// upgrade began. CheckForResaveConfigToFlashWithPopup reads it once and clears it.
        /// </summary>
        private bool _shouldPromptToResaveConfigOnNextConnect = false;
        /// <summary>
        /// The user's own sync toggle. IsConnectToMouseChecked combines it with ShouldSendToMouse,
        /// so it can be true while nothing is being sent.
        /// </summary>
        private bool _connectToMouse = true;
        private int _calibrationProgressPercent;
        /// <summary>
        /// Tilt calibration moves Idle, Start, Prepare, InProgress, Complete and back to Idle. Each
        /// calibration command checks for the state it expects and does nothing in any other state.
        /// </summary>
        private CalibrationProcessGuiState _calibrationGuiState = CalibrationProcessGuiState.Idle;
        private bool _isSwitchChannelPopupVisible;
        private bool _isUpgradingFirmware = false;
        private SolidColorBrush _logoColourBrush;
        private double _memoryUsedOnMouse;
        private ProfileMenuViewModel _profileMenuViewModel;
        private ZMouseButton _selectedMouseButton;
        /// <summary>
        /// Rebuilt by UpdateRepeatLoops. Entry 0 is always a default LoopId, and each later entry
        /// points at a mapping index and a GoTo action index in the selected profile.
        /// </summary>
        public List<LoopId> RepeatLoops { get; set; } = new List<LoopId>();
        /// <summary>
        /// While false, MouseConnected skips the firmware build comparison. SwitchChannel turns it
        /// off when the alpha channel is chosen.
        /// </summary>
        private bool _isFirmwareCheckingEnabled = true;
        private double _upgradeProgress = 0.0;
        private bool _isFirmwareUpdateWaitingForBootloader;

        /// <summary>
        /// Stores the services, builds every command, subscribes to aggregator events and hooks
        /// system power and session events. ProfileService and MouseService must be usable from
        /// this point, because property getters read straight through to them.
        /// </summary>
        public MainWindowViewModel(IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IFileService fileService,
            IConfigurationService configurationService,
            IProfileService profileService,
            IMouseService mouseService,
            ProfileMenuViewModel profileMenuViewModel)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _fileService = fileService;
            _configurationService = configurationService;
            MouseService = mouseService;
            ProfileService = profileService;

            AddProfileCommand = new DelegateCommand<string>(AddProfile);
            CloseAddProfilePopupCommand = new DelegateCommand(CloseAddProfilePopup);
            GoToViewCommand = new DelegateCommand<string>(GoToViewWithViewName);
            GoToProfileConfigurationViewCommand = new DelegateCommand(GoToProfileConfigurationView);
            SelectProfileCommand = new DelegateCommand<Profile>(SelectProfile);
            SetActiveProfileCommand = new DelegateCommand<Profile>(SetActiveProfile);
            SelectMouseButtonCommand = new DelegateCommand<ZMouseButton>(SelectMouseButton);
            SetActionMappingFilterCommand = new DelegateCommand<ActionMappingFilter>(SetActionMappingFilter);
            SendConfigurationToRamCommand = new DelegateCommand(SaveUserConfiguration);
            // The flash-save command passes true so a success notification is shown. Callers of
            // SaveConfigurationToFlash that pass false save without that message.
            SaveConfigurationToFlashCommand = new DelegateCommand(async () => await SaveConfigurationToFlash(true));
            ExportConfigurationToFileCommand = new DelegateCommand(ExportConfigurationToFile);
            ImportConfigurationFromFileCommand = new DelegateCommand(ImportConfigurationFromFile);
            PrepareForCloseCommand = new DelegateCommand(PrepareForClose);
            OpenDebugOutputWindowCommand = new DelegateCommand(OpenDebugOutputWindow);
            ShowUpgradeFirmwareWindowCommand = new DelegateCommand(ShowUpgradeFirmwareWindow);
            BringToForegroundCommand = new DelegateCommand(BringToForeground);
            ShutDownCommand = new DelegateCommand(ShutDown);
            CloseFirmwareNeedsDowngradeWindowCommand = new DelegateCommand(CloseFirmwareNeedsDowngradeWindow);
            // The can-execute predicate blocks opening the driver release window while
            // IsUpgradingFirmware is true.
            ShowNewDriverReleaseWindowCommand =
                new DelegateCommand(ShowNewDriverReleaseWindow, () => !IsUpgradingFirmware);
            CloseNewDriverReleaseWindowCommand = new DelegateCommand(CloseNewDriverReleaseWindow);
            CloseNewFirmwareReleaseWindowCommand = new DelegateCommand(CloseNewFirmwareReleaseWindow);
            CloseNoMouseDetectedWindowCommand = new DelegateCommand(CloseNoMouseDetectedWindow);
            CloseUpgradeProgressWindowCommand = new DelegateCommand(CloseUpgradeProgressWindow);
            CloseMemoryExceededWindowCommand = new DelegateCommand(CloseMemoryExceededWindow);
            CloseCheckForDriverUpdateWindowCommand = new DelegateCommand(CloseCheckForDriverUpdateWindow);
            CloseDriverIntroductionWindowCommand = new DelegateCommand(CloseDriverIntroductionWindow);
            ShowDriverIntroductionWindowCommand = new DelegateCommand(ShowDriverIntroductionWindow);
            UpgradeFirmwareCommand = new DelegateCommand(UpgradeFirmware);
            WindowLoadedCommand = new DelegateCommand(OnWindowLoaded);
            InstallDriverUpdateCommand = new DelegateCommand(InstallDriverUpdate);
            CheckForDriverUpdateWithUiCommand = new DelegateCommand(CheckForDriverUpdateWithUi);
            StartCalibrationCommand = new DelegateCommand(StartCalibrationProcess);
            PrepareCalibrationCommand = new DelegateCommand(PrepareForCalibration);
            DoTiltCalibrationCommand = new DelegateCommand(DoTiltCalibration);
            CloseTiltCalibrationCommand = new DelegateCommand(CloseTiltCalibration);
            ResetConfigurationCommand = new DelegateCommand(ResetConfiguration);
            ShowChannelSwitchPopupCommand = new DelegateCommand(() => IsSwitchChannelPopupVisible = true);
            SwitchChannelCommand = new DelegateCommand<string>(SwitchChannel);
            ButtonClickedCommand = new DelegateCommand<MouseButtonEventArgs>(ButtonClicked);

            MessageNotificationInteractionRequest = new InteractionRequest<Notification>();
            CustomButtonConfirmationInteractionRequest = new InteractionRequest<CustomButtonConfirmation>();
            ProfileSelectConfirmationInteractionRequest = new InteractionRequest<ProfileSelectConfirmation>();

            // Prism's default Subscribe runs each handler on the publisher's thread. That is why
            // handlers such as MouseProfileChanged and DisplaySomethingWentWrongMessage marshal UI
            // work through the application dispatcher themselves.
            eventAggregator.GetEvent<NavigationRequestedEvent>().Subscribe(OnNavigationRequested);
            eventAggregator.GetEvent<LogoColourChangedEvent>().Subscribe(OnLogoColourChanged);
            eventAggregator.GetEvent<GoToOutputActionOutputActionChangedEvent>()
                .Subscribe(OnGoToOutputActionOutputActionChangedEvent);
            eventAggregator.GetEvent<ConfigurationChangedEvent>().Subscribe(OnConfigurationChanged);
            eventAggregator.GetEvent<DeleteRootActionMappingRequestedEvent>().Subscribe(DeleteRootActionMapping);
            eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>()
                .Subscribe(MessageNotificationInteractionRequested);
            eventAggregator.GetEvent<SelectedProfileChangedEvent>().Subscribe(SelectedProfileChanged);
            eventAggregator.GetEvent<ActiveProfileChangedEvent>().Subscribe(ActiveProfileChanged);
            eventAggregator.GetEvent<SelectedAddProfileParentChangedEvent>().Subscribe(SelectedAddProfileParentChanged);
            eventAggregator.GetEvent<ProfileCollectionsChangedEvent>().Subscribe(ProfileCollectionsChanged);
            eventAggregator.GetEvent<MemoryUsedOnMouseChangedEvent>().Subscribe(MemoryUsedOnMouseChanged);
            eventAggregator.GetEvent<MouseConnectedEvent>().Subscribe(MouseConnected);
            eventAggregator.GetEvent<MouseDisconnectedEvent>().Subscribe(MouseDisconnected);
            eventAggregator.GetEvent<MouseProfileChangedEvent>().Subscribe(MouseProfileChanged);
            eventAggregator.GetEvent<ExceptionOccuredEvent>().Subscribe(ExceptionOccured);
            // A bootloader detected on its own starts the same UpgradeFirmware flow as the upgrade
            // button.
            eventAggregator.GetEvent<BootloaderDetectedEvent>().Subscribe(UpgradeFirmware);
            eventAggregator.GetEvent<FirmwareProgressChangedEvent>().Subscribe(FirmwareProgressChanged);
            eventAggregator.GetEvent<CalibrationProgressChangedEvent>().Subscribe(CalibrationProgressChanged);

            // Repeats the driver update check once a day. DispatcherTimer ticks on the UI thread,
            // and failures in this path are only logged, so the periodic check stays silent.
            var checkForUpdatesTimer = new DispatcherTimer();
            checkForUpdatesTimer.Interval = TimeSpan.FromDays(1);
            checkForUpdatesTimer.IsEnabled = true;
            checkForUpdatesTimer.Tick += CheckForDriverUpdatesTimerOnTick;

            // SystemEvents are static events that hold a reference to this instance. They are
            // detached again in the Application Exit handler below.
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;

            Application.Current.Exit += (sender, args) =>
            {
                SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
                SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
            };

            // add dependencies
            profileMenuViewModel.MainWindowViewModel = this;
            // The profile menu gets its back-reference before it is assigned here, so the property
            // change notification hands bindings an instance that is already wired up.
            ProfileMenuViewModel = profileMenuViewModel;
        }

        /// <summary>
        /// XButton1 is the mouse's first extra button. While output actions are being edited, it
        /// returns to the action mappings list.
        /// </summary>
        private void ButtonClicked(MouseButtonEventArgs eventArgs)
        {
            if (eventArgs.ChangedButton == MouseButton.XButton1 && CurrentViewName == "EditOutputActionsView")
            {
                GoToView("ActionMappingsView");
            }
        }

        public InteractionRequest<Notification> MessageNotificationInteractionRequest { get; }
        public InteractionRequest<CustomButtonConfirmation> CustomButtonConfirmationInteractionRequest { get; }
        public InteractionRequest<ProfileSelectConfirmation> ProfileSelectConfirmationInteractionRequest { get; }

        public IMouseService MouseService { get; set; }

        public IProfileService ProfileService { get; set; }

        public ChannelSetting ChannelSetting
        {
            get => _channelSetting;
            set => SetProperty(ref _channelSetting, value);
        }

        public bool IsFirmwareCheckingEnabled
        {
            get => _isFirmwareCheckingEnabled;
            set
            {
                // The previous value is captured before SetProperty so that a switch from disabled
                // to enabled can be detected.
                var wasEnabled = _isFirmwareCheckingEnabled;
                SetProperty(ref _isFirmwareCheckingEnabled, value);
                if (value)
                {
                    // Turning checking back on while a mouse is connected drops the connection and
                    // starts connecting again, so MouseConnected runs once more and applies the
                    // firmware check to the attached mouse.
                    if (!wasEnabled && MouseService.IsMouseConnected)
                    {
                        DisconnectFromMouseInstance();
                        MouseService.StartTryingToConnectToMouse();
                    }
                }
                else
                {
                    // Turning checking off clears both mismatch flags, which stops
                    // ShouldSendToMouse from being blocked by a version difference.
                    IsFirmwareUpdateRequired = false;
                    IsFirmwareDowngradeRequired = false;
                }
            }
        }

        public List<KeyValuePair<string, ProfileJumpId>> ProfileJumpIds => ProfileService.ProfileJumpIds;

        /// <summary>
        /// Each read builds a new list from the service's collection. A PropertyChanged raised by
        /// ProfileCollectionsChanged therefore hands bindings a new instance instead of the same
        /// reference.
        /// </summary>
        public List<KeyValuePair<string, Profile>> AllProfiles =>
            new List<KeyValuePair<string, Profile>>(ProfileService.AllProfiles);

        public List<KeyValuePair<string, Profile>> ParentProfiles =>
            new List<KeyValuePair<string, Profile>>(ProfileService.ParentProfiles);

        public string ProfileConfigurationViewName => "ProfileConfigurationView";

        public string Title
        {
            get
            {
                return String.Format("{0} {1}", DisplayStrings.ApplicationName, VersionString) +
                       $"{(ChannelSetting.IsAlphaChannel ? $" Alpha - included FW: {CurrentDeviceVersion}" : ChannelSetting.IsBetaChannel ? $" Beta - included FW: {CurrentDeviceVersion}" : String.Empty)}";
            }
        }

        /// <summary>
        /// Version of the running assembly. CheckForDriverUpdate compares the server's driver
        /// version against it to decide on an upgrade or a downgrade.
        /// </summary>
        public Version Version => Assembly.GetExecutingAssembly().GetName().Version;

        public string VersionString => Version.ToString();

        public string CurrentViewName
        {
            get => _currentViewName;
            set => SetProperty(ref _currentViewName, value);
        }

        public List<ActionMappingFilterButton> ColumnZeroMousePositionButtons
        {
            get => _columnZeroMousePositionButtons;
            set => SetProperty(ref _columnZeroMousePositionButtons, value);
        }

        public List<ActionMappingFilterButton> ColumnOneMousePositionButtons
        {
            get => _columnOneMousePositionButtons;
            set => SetProperty(ref _columnOneMousePositionButtons, value);
        }

        public Profile RootProfile => ProfileService.RootProfile;
        public Profile SelectedProfile
        {
            get => ProfileService.SelectedProfile;
            set
            {
                // A null write is dropped, so the service keeps its current selection.
                if (value == null)
                    return;
                ProfileService.SelectProfile(value);
            }
        }

        public ActionMappingFilterButton AllInputActionsButton
        {
            get => _allInputActionsButton;
            set => SetProperty(ref _allInputActionsButton, value);
        }

        public SolidColorBrush LogoColourBrush
        {
            get => _logoColourBrush;
            set => SetProperty(ref _logoColourBrush, value);
        }

        public ZMouseButton SelectedMouseButton
        {
            get => _selectedMouseButton;
            set => SetProperty(ref _selectedMouseButton, value);
        }

        public ActionMappingFilter CurrentActionMappingFilter
        {
            get => _currentActionMappingFilter;
            set
            {
                SetProperty(ref _currentActionMappingFilter, value);
                // The event is published on every set, even when SetProperty found the value
                // unchanged and even when the value is null. Subscribers therefore see the
                // clearing done in GoToProfileConfigurationView and SelectMouseButton.
                _eventAggregator.GetEvent<ActionMappingFilterChangedEvent>().Publish(CurrentActionMappingFilter);
            }
        }

        public bool IsAddProfilePopupOpen
        {
            get => _isAddProfilePopupOpen;
            set => SetProperty(ref _isAddProfilePopupOpen, value);
        }

        /// <summary>
        /// This is a reference comparison between the service's root and its selected profile.
        /// </summary>
        public bool IsRootProfileActive => RootProfile == SelectedProfile;

        public DelegateCommand<string> GoToViewCommand { get; }

        public DelegateCommand GoToProfileConfigurationViewCommand { get; }

        public DelegateCommand<string> AddProfileCommand { get; }

        public DelegateCommand CloseAddProfilePopupCommand { get; }

        public DelegateCommand<Profile> SelectProfileCommand { get; }

        public DelegateCommand<Profile> SetActiveProfileCommand { get; }

        public DelegateCommand<ZMouseButton> SelectMouseButtonCommand { get; }

        public DelegateCommand<ActionMappingFilter> SetActionMappingFilterCommand { get; }

        public DelegateCommand SendConfigurationToRamCommand { get; }

        public DelegateCommand SaveConfigurationToFlashCommand { get; }

        public DelegateCommand ExportConfigurationToFileCommand { get; }

        public DelegateCommand ImportConfigurationFromFileCommand { get; }

        public DelegateCommand PrepareForCloseCommand { get; }

        public DelegateCommand OpenDebugOutputWindowCommand { get; }

        public DelegateCommand ShowUpgradeFirmwareWindowCommand { get; }

        public DelegateCommand BringToForegroundCommand { get; }

        public DelegateCommand ShutDownCommand { get; }

        public DelegateCommand CloseFirmwareNeedsDowngradeWindowCommand { get; }

        public DelegateCommand ShowNewDriverReleaseWindowCommand { get; }

        public DelegateCommand CloseNewDriverReleaseWindowCommand { get; }

        public DelegateCommand CloseNewFirmwareReleaseWindowCommand { get; }

        public DelegateCommand CloseNoMouseDetectedWindowCommand { get; }

        public DelegateCommand CloseUpgradeProgressWindowCommand { get; }

        public DelegateCommand CloseMemoryExceededWindowCommand { get; }

        public DelegateCommand CloseCheckForDriverUpdateWindowCommand { get; }

        public DelegateCommand CloseDriverIntroductionWindowCommand { get; }

        public DelegateCommand ShowDriverIntroductionWindowCommand { get; }

        public DelegateCommand UpgradeFirmwareCommand { get; }

        public DelegateCommand WindowLoadedCommand { get; }

        public DelegateCommand InstallDriverUpdateCommand { get; }

        public DelegateCommand CheckForDriverUpdateWithUiCommand { get; }

        public DelegateCommand StartCalibrationCommand { get; }

        public DelegateCommand PrepareCalibrationCommand { get; }

        public DelegateCommand DoTiltCalibrationCommand { get; }

        public DelegateCommand CloseTiltCalibrationCommand { get; }

        public DelegateCommand ResetConfigurationCommand { get; }

        public DelegateCommand ShowChannelSwitchPopupCommand { get; }

        public DelegateCommand<string> SwitchChannelCommand { get; }

        public DelegateCommand<MouseButtonEventArgs> ButtonClickedCommand { get; }
        public double UpgradeProgress
        {
            get { return _upgradeProgress; }
            set { this.SetProperty(ref _upgradeProgress, value); }
        }
        public double MemoryUsedOnMouse
        {
            get => _memoryUsedOnMouse;
            set => SetProperty(ref _memoryUsedOnMouse, value);
        }
        /// <summary>
        /// Sending is blocked by any firmware mismatch or by memory overflow. IsUpgradingFirmware
        /// lets it through even while IsMouseConnected is false, for example while the mouse sits
        /// in its bootloader.
        /// </summary>
        public bool ShouldSendToMouse => !IsFirmwareUpdateRequired && !IsFirmwareDowngradeRequired &&
                                         !IsMemoryExceeded && (IsMouseConnected || IsUpgradingFirmware);
        public bool ConnectToMouse
        {
            get => _connectToMouse;
            set
            {
                SetProperty(ref _connectToMouse, value);
                // IsConnectToMouseChecked is derived from this value, so its binding has to be
                // told to read it again.
                OnPropertyChanged(nameof(IsConnectToMouseChecked));
            }
        }

        public bool IsConnectToMouseChecked
        {
            // The checkbox shows checked only when the user wants sync and sending is currently
            // allowed. A blocked mouse therefore appears unchecked even while ConnectToMouse stays
            // true.
            get => ConnectToMouse && ShouldSendToMouse;
            set
            {
                // The guards run in a fixed order and the first match wins. For example, with both
                // a required downgrade and exceeded memory, only the downgrade dialog appears.
                // Each guard returns before ConnectToMouse is touched, so the toggle keeps its old
                // value.
                if (IsFirmwareDowngradeRequired)
                {
                    WindowService.Current.ShowFirmwareNeedsDowngradeWindowDialog();
                    return;
                }

                if (IsFirmwareUpdateRequired)
                {
                    WindowService.Current.ShowNewFirmwareReleaseWindowDialog();
                    return;
                }

                if (IsMemoryExceeded)
                {
                    WindowService.Current.ShowMemoryExceededWindowDialog();
                    return;
                }

                if (!IsMouseConnected)
                {
                    WindowService.Current.ShowNoMouseDetectedWindowDialog();
                    return;
                }

                // Reached only when the mouse is connected and no guard fired. Checking the box
                // sends the current configuration at once, and unchecking it sends nothing.
                ConnectToMouse = value;
                if (ConnectToMouse)
                {
                    // The send runs on a thread-pool thread and is not awaited, so the setter
                    // returns straight away.
                    Task.Run(async () => await SaveUserConfigurationAsync());
                }
            }
        }

        public bool HasDriverUpdateAvailable
        {
            get => _hasDriverUpdateAvailable;
            set => SetProperty(ref _hasDriverUpdateAvailable, value);
        }

        public bool IsFirmwareUpdateRequired
        {
            get => _isFirmwareUpdateRequired;
            set
            {
                // Each of these flag setters raises IsConnectToMouseChecked again, because its
                // getter depends on them through ShouldSendToMouse.
                SetProperty(ref _isFirmwareUpdateRequired, value);
                OnPropertyChanged(nameof(IsConnectToMouseChecked));
            }
        }

        public bool IsFirmwareDowngradeRequired
        {
            get => _isFirmwareDowngradeRequired;
            set
            {
                SetProperty(ref _isFirmwareDowngradeRequired, value);
                OnPropertyChanged(nameof(IsConnectToMouseChecked));
            }
        }

        public bool IsMemoryExceeded
        {
            get => _isMemoryExceeded;
            set
            {
                SetProperty(ref _isMemoryExceeded, value);
                OnPropertyChanged(nameof(IsConnectToMouseChecked));
            }
        }

        /// <summary>
        /// Read live from MouseService with no change notification of its own. MouseConnected and
        /// MouseDisconnected raise IsConnectToMouseChecked again instead.
        /// </summary>
        public bool IsMouseConnected => MouseService.IsMouseConnected;

        public bool HasUnsavedConfigurationChanges
        {
            get => _hasUnsavedConfigurationChanges;
            set => SetProperty(ref _hasUnsavedConfigurationChanges, value);
        }

        public bool FinishedUpgradingFirmware
        {
            get => _finishedUpgradingFirmware;
            set => SetProperty(ref _finishedUpgradingFirmware, value);
        }

        public bool IsFirmwareUpdateWaitingForBootloader
        {
            get => _isFirmwareUpdateWaitingForBootloader;
            set => SetProperty(ref _isFirmwareUpdateWaitingForBootloader, value);
        }

        public bool IsCheckingForDriverUpdates
        {
            get => _isCheckingForDriverUpdates;
            set => SetProperty(ref _isCheckingForDriverUpdates, value);
        }

        public ProfileMenuViewModel ProfileMenuViewModel
        {
            get => _profileMenuViewModel;
            set => SetProperty(ref _profileMenuViewModel, value);
        }

        public Profile ActiveProfile
        {
            get => ProfileService.ActiveProfile;
            set => ProfileService.SetActiveProfile(value);
        }

        public bool IsSwitchChannelPopupVisible
        {
            get => _isSwitchChannelPopupVisible;
            set => SetProperty(ref _isSwitchChannelPopupVisible, value);
        }

        public bool IsUpgradingFirmware
        {
            get => _isUpgradingFirmware;
            set
            {
                SetProperty(ref _isUpgradingFirmware, value);
                OnPropertyChanged(nameof(IsConnectToMouseChecked));
            }
        }

        public CalibrationProcessGuiState CalibrationGuiState
        {
            get => _calibrationGuiState;
            set => SetProperty(ref _calibrationGuiState, value);
        }

        public int CalibrationProgressPercent
        {
            get => _calibrationProgressPercent;
            set => SetProperty(ref _calibrationProgressPercent, value);
        }

        /// <summary>
        /// Set by CheckForDriverUpdate when the server's driver is older than this build.
        /// InstallDriverUpdate then moves the channel back to public before launching the
        /// installer.
        /// </summary>
        public bool HasDowngradeInstaller { get; set; }

        public Profile SelectedAddProfileParent
        {
            // The value is held in ProfileService. SelectedAddProfileParentChanged raises the
            // notification when the service changes it.
            get { return ProfileService.SelectedAddProfileParent; }
            set { ProfileService.SetSelectedAddProfileParent(value); }
        }

        private void CalibrationProgressChanged(CalibrationProgressEventArgs args)
        {
            CalibrationProgressPercent = args.PercentComplete;
        }

        private void FirmwareProgressChanged(FirmwareUpdateProgressEventArgs firmwareUpdateProgressEventArgs)
        {
            // The waiting flag is true only while the progress state is WaitingForBootloader. Any
            // other state clears it on the next report.
            IsFirmwareUpdateWaitingForBootloader =
                firmwareUpdateProgressEventArgs.State == FirmwareUpgradeState.WaitingForBootloader;
            UpgradeProgress = firmwareUpdateProgressEventArgs.Percentage;
        }

        private void ExceptionOccured(Exception exception)
        {
            // The exception is not inspected; every published exception shows the same generic
            // message.
            DisplaySomethingWentWrongMessage();
        }

        private void MouseProfileChanged(Profile profile)
        {
            try
            {
                // A profile change reported by the mouse is mirrored only while sync is
                // effectively on. Otherwise the app keeps its own active profile.
                if (!IsConnectToMouseChecked)
                {
                    return;
                }

                // Invoke blocks the calling thread until the UI thread has run the lambda. The
                // comparison avoids writing the same profile back through
                // ProfileService.SetActiveProfile.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ActiveProfile != profile)
                    {
                        ActiveProfile = profile;
                    }
                });
            }
            catch (Exception e)
            {
                Log.Error(e);
                DisplaySomethingWentWrongMessage();
            }
        }

        /// <summary>
        /// Runs on every connection in a fixed order, and each step can stop the ones after it:
        /// notify, refresh memory use, check the firmware build, check for a factory reset, prompt
        /// for calibration, then send the configuration.
        /// </summary>
        private async void MouseConnected()
        {
            try
            {
                // IsMouseConnected has just changed, and the checkbox binding has no other way to
                // learn that.
                OnPropertyChanged(nameof(IsConnectToMouseChecked));
                // This call is async void and is not awaited, so the connection flow carries on
                // while memory use is recomputed.
                UpdateMemoryUsedOnMouse();
                if (IsMouseConnected)
                {
                    // Returns as soon as an upgrade or downgrade window is shown, so no
                    // configuration is sent to a mouse whose firmware does not match
                    // CurrentDeviceVersion.
                    if (IsFirmwareCheckingEnabled && CheckFirmwareVersionAndHasDisplayedUpgradeWindow())
                    {
                        return;
                    }

                    // After a factory reset the sync toggle is switched off, so the app's
                    // configuration is not pushed over the reset mouse until the user turns sync
                    // on again.
                    var hasBeenFactoryReset = await MouseService.HasMouseBeenFactoryReset();
                    if (hasBeenFactoryReset)
                    {
                        ConnectToMouse = false;
                        return;
                    }

                    // Calibration is not offered while the upgrade progress window is open.
                    // CloseUpgradeProgressWindow offers it later through
                    // CheckForResaveConfigToFlashWithPopup.
                    if (!WindowService.Current.IsUpgradeProgressWindowDialogDisplayed())
                    {
                        ShowCalibrationIfRequired();
                    }
                }


                // IsConnectToMouseChecked is read again here because the steps above may have
                // changed ConnectToMouse or the firmware flags.
                if (IsConnectToMouseChecked)
                {
                    await SaveUserConfigurationAsync();
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                DisplaySomethingWentWrongMessage();
            }
        }

        private void MouseDisconnected()
        {
            // Only the update flag is cleared on disconnect. The next connection sets it again
            // through the firmware check if it still applies.
            IsFirmwareUpdateRequired = false;
            OnPropertyChanged(nameof(IsConnectToMouseChecked));
        }

        /// <summary>
        /// Command wrapper for sending to RAM. Failures are logged and not shown to the user.
        /// </summary>
        private async void SaveUserConfiguration()
        {
            try
            {
                await SaveUserConfigurationAsync();
            }
            catch (Exception e)
            {
                Log.Error($"Error saving user config: {e}");
            }
        }

        private void MemoryUsedOnMouseChanged(double memoryUsedPercentage)
        {
            // The value is a percentage. Example: 105 while IsMemoryExceeded is false shows the
            // dialog once and sets the flag, and a later 107 shows nothing. Exactly 100 counts as
            // within limits.
            MemoryUsedOnMouse = memoryUsedPercentage;
            if (MemoryUsedOnMouse > 100 && !IsMemoryExceeded)
            {
                WindowService.Current.ShowMemoryExceededWindowDialog();
            }

            IsMemoryExceeded = MemoryUsedOnMouse > 100;
        }

        private async void UpdateMemoryUsedOnMouse()
        {
            try
            {
                // Callers do not await this async void method, and any failure is only logged.
                await _configurationService.UpdateMouseMemoryUsed();
            }
            catch (Exception e)
            {
                Log.Error($"Error updating memory used: {e}");
            }
        }

        private void SelectedAddProfileParentChanged()
        {
            OnPropertyChanged(nameof(SelectedAddProfileParent));
        }

        private void ProfileCollectionsChanged()
        {
            // These three values are computed from ProfileService, so their bindings must be told
            // to read them again whenever the service's collections change.
            OnPropertyChanged(nameof(ProfileJumpIds));
            OnPropertyChanged(nameof(AllProfiles));
            OnPropertyChanged(nameof(ParentProfiles));
        }

        private void ActiveProfileChanged()
        {
            OnPropertyChanged(nameof(ActiveProfile));
        }

        private void SelectProfile(Profile profile)
        {
            ProfileService.SelectProfile(profile);
        }

        private void SelectedProfileChanged()
        {
            // Selecting a profile also refreshes the logo colour, which may be inherited from a
            // parent, and rebuilds the menu buttons, whose labels contain the profile name.
            OnPropertyChanged(nameof(SelectedProfile));
            OnPropertyChanged(nameof(RootProfile));
            OnPropertyChanged(nameof(IsRootProfileActive));
            UpdateLogoColour();
            PopulateMenuButtons();
        }

        private void MessageNotificationInteractionRequested(Notification notification)
        {
            // RaiseAsync is not awaited, so the publisher carries on without waiting for the
            // dialog to close.
            MessageNotificationInteractionRequest.RaiseAsync(notification);
        }

        /// <summary>
        /// Treats the entered text as a channel password. It is tried against the beta channel
        /// first and then the alpha channel, and if neither accepts it the channel falls back to
        /// public. The chosen channel is saved to the channel file and announced to the user, and a
        /// driver update check with UI follows.
        /// </summary>
        private async void SwitchChannel(string password)
        {
            try
            {
                // These resets happen before any request, so they stay in effect even when a
                // network failure below returns early.
                IsSwitchChannelPopupVisible = false;
                HasDriverUpdateAvailable = false;
                IsFirmwareDowngradeRequired = false;
                IsFirmwareUpdateRequired = false;
                // If checking was off and a mouse is connected, this setter already drops the
                // connection and starts connecting again.
                IsFirmwareCheckingEnabled = true;
                var client = new DeviceServiceClient(DeviceServiceApiUrl);
                var betaDriverUpdateResult = await client.GetLatestDriverInformationAsync(
                    DeviceTypeEnum.TelbedexOne,
                    PlatformTypeEnum.Windows,
                    ReleaseChannelEnum.Beta,
                    password);

                if (betaDriverUpdateResult.Success)
                {
                    Log.Info("Changed to Beta channel");

                    ChannelSetting.Beta = password;
                    ChannelSetting.Alpha = string.Empty;
                }
                else
                {
                    // A network failure on the beta query stops here. Alpha is not tried and the
                    // channel file is left as it was.
                    if (betaDriverUpdateResult.NetworkExceptionOccured)
                    {
                        MessageNotificationInteractionRequest.Raise(
                            new Notification
                            {
                                Title = DisplayStrings.ErrorLabel,
                                Content = DisplayStrings.InternetRequiredToSwitchChannelMessage
                            }
                        );
                        return;
                    }

                    var alphaDriverUpdateResult = await client.GetLatestDriverInformationAsync(
                        DeviceTypeEnum.TelbedexOne,
                        PlatformTypeEnum.Windows,
                        ReleaseChannelEnum.Alpha,
                        password);

                    if (alphaDriverUpdateResult.Success)
                    {
                        Log.Info("Changed to Alpha channel");

                        ChannelSetting.Alpha = password;
                        // On alpha the firmware build check is switched off, so MouseConnected no
                        // longer blocks a mouse whose build differs from CurrentDeviceVersion.
                        IsFirmwareCheckingEnabled = false;
                        ChannelSetting.Beta = string.Empty;
                    }
                    else
                    {
                        if (alphaDriverUpdateResult.NetworkExceptionOccured)
                        {
                            MessageNotificationInteractionRequest.Raise(
                                new Notification
                                {
                                    Title = DisplayStrings.ErrorLabel,
                                    Content = DisplayStrings.InternetRequiredToSwitchChannelMessage
                                }
                            );
                            return;
                        }

                        // Any other rejection from both channels falls back to public.
                        // CheckForDriverUpdate relies on this when it calls SwitchChannel with an
                        // empty password after a Forbidden result.
                        ChannelSetting.Alpha = string.Empty;
                        ChannelSetting.Beta = string.Empty;

                        Log.Info("Changed to Public channel");
                    }
                }

                // The channel file is written before Title is raised again, so the title and the
                // saved file agree.
                _fileService.SaveChannelFile(ChannelSetting);
                OnPropertyChanged(nameof(ChannelSetting));
                OnPropertyChanged(nameof(Title));

                MessageNotificationInteractionRequest.Raise(
                    new Notification
                    {
                        Title = string.Empty,
                        Content = string.Format(DisplayStrings.SwitchChannelFormatMessage,
                            (ChannelSetting.IsAlphaChannel
                                ? DisplayStrings.AlphaLabel
                                : ChannelSetting.IsBetaChannel
                                    ? DisplayStrings.BetaLabel
                                    : DisplayStrings.PublicLabel))
                    }
                );

                // This check opens its own progress window and reports failures, because
                // IsCheckingForDriverUpdates is set.
                CheckForDriverUpdateWithUi();

                // Reconnecting makes MouseConnected run the firmware check again under the new
                // channel's setting.
                if (IsFirmwareCheckingEnabled && MouseService.IsMouseConnected)
                {
                    DisconnectFromMouseInstance();
                    MouseService.StartTryingToConnectToMouse();
                }
            }
            catch (WebException)
            {
                // WebException and HttpRequestException from the device service client both lead
                // to the same internet-required message.
                MessageNotificationInteractionRequest.Raise(
                    new Notification
                    {
                        Title = DisplayStrings.ErrorLabel,
                        Content = DisplayStrings.InternetRequiredToSwitchChannelMessage
                    }
                );
            }
            catch (HttpRequestException)
            {
                MessageNotificationInteractionRequest.Raise(
                    new Notification
                    {
                        Title = DisplayStrings.ErrorLabel,
                        Content = DisplayStrings.InternetRequiredToSwitchChannelMessage
                    }
                );
            }
            catch (Exception e)
            {
                Log.Error($"Exception Changing channel {e}");
                DisplaySomethingWentWrongMessage();
            }
        }

        private void ShowDriverIntroductionWindow()
        {
            WindowService.Current.ShowDriverIntroductionWindowDialog();
        }

        private void CloseDriverIntroductionWindow()
        {
            // Settings.Default is saved before the introduction window closes.
            Settings.Default.Save();
            WindowService.Current.CloseDriverIntroductionWindowDialog();
        }

        private void DeleteRootActionMapping(ActionMapping actionMapping)
        {
            // The mapping is removed from the currently selected profile.
            SelectedProfile.RemoveActionMapping(actionMapping);
        }

        private void GoToProfileConfigurationView()
        {
            // The selected button and the filter are cleared before navigating, so no mapping
            // filter stays active on the profile configuration view.
            SelectedMouseButton = null;
            CurrentActionMappingFilter = null;
            GoToView(ProfileConfigurationViewName);
        }

        private void CloseCheckForDriverUpdateWindow()
        {
            WindowService.Current.CloseCheckForDriverUpdateWindowDialog();
        }

        /// <summary>
        /// Needs a connected mouse. After one confirmation, a second prompt asks whether to load
        /// starter mappings. The mouse's configuration is then reset, the saved configuration file
        /// is deleted, and either the starter mappings or a bare root profile built from the
        /// starter file is loaded.
        /// </summary>
        private void ResetConfiguration()
        {
            if (IsMouseConnected)
            {
                CustomButtonConfirmationInteractionRequest.Raise(
                    new CustomButtonConfirmation
                    {
                        Title = DisplayStrings.ResetConfigurationWarningTitle,
                        Content = DisplayStrings.ResetConfigurationWarningContent,
                        DeclineButton = DisplayStrings.CancelButton,
                        ConfirmationButton = DisplayStrings.ResetButton
                    }, 
                    c => {
                        // The second dialog is raised from inside the first dialog's callback, so
                        // it appears only after the reset is confirmed.
                        if (c.Confirmed)
                        {
                            CustomButtonConfirmationInteractionRequest.Raise(new CustomButtonConfirmation()
                                {
                                    Title = string.Empty, Content = DisplayStrings.WouldYouLikeToLoadStarterMappingsLabel
                                },
                            async useStarterMappings => 
                            {
                                try
                                { 
                                    // The order matters: the mouse is reset first and the saved
                                    // file deleted, so the following load cannot pick up the old
                                    // configuration.
                                    await MouseService.ResetConfiguration();
                                    _fileService.DeleteConfiguration();
                                    // The starter branch goes through LoadConfiguration, which
                                    // loads and applies the file but does not call
                                    // SaveUserConfigurationAsync here.
                                    if (useStarterMappings.Confirmed)
                                        LoadConfiguration(FileService.StarterMappingsFilePath);
                                    else 
                                    {
                                        /*< workaround to create a minimal scaffold(s) >*/ 
                                        var config = _configurationService.ReadImportConfiguration(FileService.StarterMappingsFilePath);
                                        // The starter file is read only for its root profile.
                                        // Passing that single profile with clearing on imports
                                        // nothing from its sub-profiles.
                                        var profile = ProfileService.Create(config.UserConfiguration.RootProfile, isRootProfile: true);
                                        _configurationService.LoadImportConfiguration(FileService.StarterMappingsFilePath, new List<Profile> { profile }, shouldClearExistingMappings: true);
                                        /*< workaround to create a minimal scaffold(s) />*/
                                        ApplyConfiguration();
                                        // The bare-scaffold branch sends its result to the mouse
                                        // straight away.
                                        await SaveUserConfigurationAsync();
                                    }
                                }
                                catch (UserConfigVersionException e)
                                {
                                    // A configuration file newer than this app understands is
                                    // reported as too new, not as a generic failure.
                                    Log.Info("Exception resetting configuration, config file too new.", e);
                                    _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>()
                                        .Publish(new Notification
                                        {
                                            Title = DisplayStrings.SorryLabel,
                                            Content = DisplayStrings.UserConfigFileTooNewMessage
                                        });
                                }
                                catch (Exception e)
                                {
                                    Log.Error($"Exception resetting configuration {e}");
                                    DisplaySomethingWentWrongMessage();
                                }
                            });
                        }
                    }
                );
            }
            else
            {
                WindowService.Current.ShowNoMouseDetectedWindowDialog();
            }
        }

        /// <summary>
        /// Setting IsCheckingForDriverUpdates makes CheckForDriverUpdate show failures that the
        /// startup and timer checks keep silent.
        /// </summary>
        private async void CheckForDriverUpdateWithUi()
        {
            try
            {
                IsCheckingForDriverUpdates = true;
                WindowService.Current.ShowCheckForDriverUpdateWindowDialog();
                await CheckForDriverUpdate();
                // After the check finishes, the firmware-downgrade window is closed.
                CloseFirmwareNeedsDowngradeWindow();
            }
            catch (HttpRequestException)
            {
                // A failed HTTP request closes the check window and brings the app forward, so the
                // notification is not hidden behind other windows.
                MessageNotificationInteractionRequest.Raise(
                    new Notification
                    {
                        Title = DisplayStrings.SorryLabel,
                        Content = DisplayStrings.NotConnectedToInternetWarning
                    });

                WindowService.Current.CloseCheckForDriverUpdateWindowDialog();
                BringToForeground();
            }
            catch (Exception e)
            {
                Log.Info($"Exception while checking for driver update on timer tick: {e.Message}");
                DisplaySomethingWentWrongMessage();
            }
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Connection attempts stop while the machine is suspended and start again on resume.
            if (e.Mode == PowerModes.Suspend)
            {
                Log.Info("Power Mode Change Suspend");
                MouseService.StopTryingToConnectToMouse();
            }
            else if (e.Mode == PowerModes.Resume)
            {
                Log.Info("Power Mode Change Resume");
                MouseService.StartTryingToConnectToMouse();
            }
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Locking the session or detaching the console stops connection attempts, and the
            // matching unlock or reconnect starts them again. The two checks are separate, so each
            // reason is handled by its own branch.
            if (e.Reason == SessionSwitchReason.ConsoleDisconnect)
            {
                Log.Info("Session Console Disconnect");
                MouseService.StopTryingToConnectToMouse();
            }
            else if (e.Reason == SessionSwitchReason.ConsoleConnect)
            {
                Log.Info("Session Console Connect");
                MouseService.StartTryingToConnectToMouse();
            }
            if (e.Reason == SessionSwitchReason.SessionLock)
            {
                Log.Info("Session Lock");
                MouseService.StopTryingToConnectToMouse();
            }
            else if (e.Reason == SessionSwitchReason.SessionUnlock)
            {
                Log.Info("Session Unlock");
                MouseService.StartTryingToConnectToMouse();
            }
        }

        private async void CheckForDriverUpdatesTimerOnTick(object sender, EventArgs eventArgs)
        {
            // The timer check stays silent: IsCheckingForDriverUpdates is not set, and exceptions
            // are only logged.
            try
            {
                await CheckForDriverUpdate();
            }
            catch (Exception e)
            {
                Log.Info($"Exception while checking for driver update on timer tick: {e.Message}");
            }
        }

        private void ShowNewDriverReleaseWindow()
        {
            WindowService.Current.ShowNewDriverReleaseWindowDialog();
        }

        private void OnConfigurationChanged()
        {
            // Any configuration edit marks the state unsaved and recomputes how much of the
            // mouse's memory the configuration would use.
            HasUnsavedConfigurationChanges = true;
            UpdateMemoryUsedOnMouse();
        }
        /// <summary>
        /// The app starts minimised only when it has been opened since the last install, the
        /// introduction window is no longer due, and calibration has been done. A fresh install or
        /// upgrade therefore always shows the window.
        /// </summary>
        private static bool ShouldMinimiseOnLoading =>
            Settings.Default.HasBeenOpenedSinceInstallOrUpgrade &&
            !Settings.Default.ShouldShowDriverIntroductionWindow
            && Settings.Default.HasDoneCalibration;

        private void ShowCalibrationIfRequired()
        {
            // Safe to call more than once: StartCalibrationProcess acts only from Idle, so a
            // second call during an open calibration does nothing.
            if (!Settings.Default.HasDoneCalibration)
            {
                StartCalibrationProcess();
            }
        }

        /// <summary>
        /// Startup sequence. The configuration is loaded and applied before anything reads
        /// profiles, the channel is read before the title and the driver check use it, and
        /// connection attempts start only after the UI is prepared.
        /// </summary>
        private async void OnWindowLoaded()
        {
            try
            {
                // Setup loads the profiles, and the selection and navigation on the next lines
                // depend on them.
                var isFirstRun = Setup();

                SelectProfile(ActiveProfile);
                // Setup's ApplyConfiguration has already navigated to ActionMappingsView through
                // SelectMouseButton. This line puts the profile configuration view back.
                GoToProfileConfigurationView();

                // CheckForDriverUpdate at the end of this method picks its release channel from
                // this value.
                ChannelSetting = _fileService.ReadChannelFile();
                OnPropertyChanged(nameof(Title));

                if (ShouldMinimiseOnLoading)
                {
                    ((MainWindow) Application.Current.MainWindow).MinimiseToTaskbar();
                }
                else
                {
                    BringToForeground();
                    // After this save, later launches can start minimised once the other
                    // conditions in ShouldMinimiseOnLoading hold.
                    Settings.Default.HasBeenOpenedSinceInstallOrUpgrade = true;
                    Settings.Default.Save();
                    // The introduction window is shown only when a HEAD request to the product
                    // site succeeds. Any exception on the way means no window, and the app logs
                    // the probable cause.
                    if (Settings.Default.ShouldShowDriverIntroductionWindow)
                    {
                        var internetConnected = false;
                        try
                        {
                            var request =
                                (HttpWebRequest)WebRequest.Create("https://www.vendor.example");
                            request.UserAgent =
                                "Mozilla / 5.0(Windows NT 6.3; Trident / 7.0; rv: 11.0) like Gecko";
                            request.Method = "HEAD";

                            using (var response = new StreamReader(request.GetResponse().GetResponseStream()))
                            {
                                var contents = response.ReadToEnd();
                                // Any body length passes this test, so the result depends only on
                                // GetResponse and the read completing without an exception.
                                if (contents.Length >= 0)
                                {
                                    internetConnected = true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Info("Probably no internet connection so intro video was not displayed");
                            Log.Debug(e);
                        }

                        if (internetConnected)
                        {
                            WindowService.Current.ShowDriverIntroductionWindowDialog();
                        }
                    }

                    // On first run, the user is told that starter mappings were loaded and where
                    // the settings folder is.
                    if (isFirstRun)
                    {
                        MessageNotificationInteractionRequest.Raise(new Notification
                        {
                            Title = string.Empty,
                            Content = string.Format(DisplayStrings.StarterMappingsLoadedStringFormat, 
                                FileService.PublicTelbedexSettingsFolderDisplayString)
                        });
                    }
                }

                Log.Info($"{Title} main window loaded. version {VersionString}");
                // Connection attempts start only now, so a MouseConnected raised by them finds the
                // profiles loaded and the channel set.
                MouseService.StartTryingToConnectToMouse();
                Log.Info("Checking for driver update");
                await CheckForDriverUpdate();
            }
            catch (HttpRequestException e)
            {
                // A network failure during the startup driver check is logged and not shown.
                Log.Info($"Driver check failed - HttpRequestException: {e.Message}");
                return;
            }
            catch (Exception e)
            {
                Log.Error("Exception in OnWindowLoaded maybe checking for driver update", e);
                DisplaySomethingWentWrongMessage();
            }
        }

        private void DisplaySomethingWentWrongMessage(int resultCode = 0)
        {
            // Invoke marshals to the UI thread, because callers include thread-pool work such as
            // the Task.Run in IsConnectToMouseChecked. A resultCode of 0 is the default when no
            // specific code is known.
            Application.Current.Dispatcher.Invoke(() => MessageNotificationInteractionRequest.RaiseAsync(
                UiConstants.SorrySomethingWentWrongNotification(resultCode)));
        }

        /// <summary>
        /// Prepares settings and configuration, and returns true when this is the first run ever.
        /// </summary>
        private bool Setup()
        {
            if (!Settings.Default.HasBeenOpenedSinceInstallOrUpgrade)
            {
                // Settings.Upgrade copies user settings from the previously installed version into
                // the current one, so values such as HasDoneCalibration carry over across
                // upgrades.
                Settings.Default.Upgrade();
                // The flag is left false so OnWindowLoaded shows the window after an install or
                // upgrade. OnWindowLoaded sets it to true once shown.
                Settings.Default.HasBeenOpenedSinceInstallOrUpgrade = false;
                Settings.Default.Save();
            }

            // The starter mappings file is copied on every launch, before either load path below
            // may read it.
            _fileService.CopyStarterMappingsToDocumentsFolder();

            // Example: the very first launch loads the starter file and records HasBeenRunBefore.
            // Every later launch loads the saved configuration instead.
            var isFirstRun = !Settings.Default.HasBeenRunBefore;
            if (isFirstRun)
            {
                LoadConfiguration(FileService.StarterMappingsFilePath);
                Settings.Default.HasBeenRunBefore = true;
                Settings.Default.Save();
            }
            else
            {
                // A null path leaves the choice of file to
                // IConfigurationService.LoadConfiguration.
                LoadConfiguration();
            }

            // Menu buttons, logo colour, repeat loops and profile jump ids all read the profiles
            // that were just loaded.
            PopulateMenuButtons();
            UpdateLogoColour();
            UpdateRepeatLoops();
            ProfileService.UpdateProfileJumpIds();

            return isFirstRun;
        }

        /// <summary>
        /// Asks the device service for the latest driver on the current channel. Alpha and beta
        /// send their stored password, and public sends an empty one. A differing version leads to
        /// the installer being downloaded into the local updates folder and the driver release
        /// window being shown.
        /// </summary>
        private async Task CheckForDriverUpdate()
        {
            var client = new DeviceServiceClient(DeviceServiceApiUrl);
            QueryResultWrapper<DriverQueryResult> driverUpdateResult;
            if (ChannelSetting.IsAlphaChannel)
            {
                driverUpdateResult =
                    await client.GetLatestDriverInformationAsync(DeviceTypeEnum.TelbedexOne,
                        PlatformTypeEnum.Windows,
                        ReleaseChannelEnum.Alpha,
                        ChannelSetting.Alpha);
            }
            else if (ChannelSetting.IsBetaChannel)
            {
                driverUpdateResult =
                    await client.GetLatestDriverInformationAsync(DeviceTypeEnum.TelbedexOne,
                        PlatformTypeEnum.Windows,
                        ReleaseChannelEnum.Beta,
                        ChannelSetting.Beta);
            }
            else
            {
                driverUpdateResult =
                    await client.GetLatestDriverInformationAsync(DeviceTypeEnum.TelbedexOne,
                        PlatformTypeEnum.Windows,
                        ReleaseChannelEnum.Release,
                        string.Empty);
            }

            if (!driverUpdateResult.Success)
            {
                // Forbidden means the stored password was refused. Calling SwitchChannel with an
                // empty password tries beta and alpha with it, falls back to public otherwise, and
                // then checks again with UI.
                if (driverUpdateResult.ResultCode == HttpStatusCode.Forbidden)
                {
                    SwitchChannel(string.Empty);
                }
                else if (IsCheckingForDriverUpdates || ChannelSetting.IsAlphaChannel)
                {
                    // Failures are shown only for checks the user started or on alpha. Startup and
                    // timer checks on the other channels end here silently.
                    if (driverUpdateResult.NetworkExceptionOccured)
                    {
                        Log.Error("Driver information request failed. A network exception occured.");
                        MessageNotificationInteractionRequest.Raise(
                            new Notification
                            {
                                Title = DisplayStrings.ErrorLabel,
                                Content = DisplayStrings.NotConnectedToInternetWarning
                            });
                    }
                    else
                    {
                        Log.Error($"Driver information request failed. Status code: {driverUpdateResult.ResultCode}");
                        if (ChannelSetting.IsAlphaChannel)
                        {
                            // Alpha users get the raw status code, marshalled to the UI thread.
                            // Other channels get the generic message.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageNotificationInteractionRequest.Raise(
                                    new Notification
                                    {
                                        Title = "Request failed",
                                        Content =
                                            $"Unfortunately the request for driver update info failed with status code {driverUpdateResult.ResultCode}. Check your channel, token, and server status."
                                    });
                            });
                        }
                        else
                        {
                            DisplaySomethingWentWrongMessage();
                        }
                    }
                }

                // Cleared on this failure return as well, so a later silent check does not inherit
                // the user-started flag.
                IsCheckingForDriverUpdates = false;
                return;
            }

            if (new Version(driverUpdateResult.QueryResult.DriverVersion) != Version)
            {
                if (new Version(driverUpdateResult.QueryResult.DriverVersion) < Version)
                {
                    HasDowngradeInstaller = true;
                }

                // compare local versions to download
                var driverUpdatesDirPath = IOPath.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    DisplayStrings.TelbedexFolderName, DisplayStrings.DriverUpdatesFolderName);

                var installPath = IOPath.Combine(driverUpdatesDirPath,
                    $"{driverUpdateResult.QueryResult.DriverVersion}{(ChannelSetting.IsAlphaChannel ? "-Alpha" : ChannelSetting.IsBetaChannel ? "-Beta" : String.Empty)}.msi");

                var downloadPath = IOPath.Combine(driverUpdatesDirPath, "temp.msi");

                // Every file in the folder other than the wanted installer is deleted, so at most
                // the current target is left. InstallDriverUpdate relies on that single file.
                Directory.CreateDirectory(driverUpdatesDirPath);
                var localInstallPaths = Directory.GetFiles(driverUpdatesDirPath);

                foreach (var filePath in localInstallPaths)
                {
                    if (filePath != installPath)
                    {
                        File.Delete(filePath);
                    }
                }

                // Uses the listing taken before the deletions, so an installer that was already
                // present skips the download.
                if (localInstallPaths.All(fp => fp != installPath))
                {
                    // With no installer yet, an existing temp.msi or an update flag already set
                    // ends the check without downloading again.
                    if (File.Exists(downloadPath) || HasDriverUpdateAvailable)
                    {
                        IsCheckingForDriverUpdates = false;
                        CloseCheckForDriverUpdateWindow();
                        return;
                    }

                    await DownloadDriverUpdate(driverUpdateResult.QueryResult.DownloadUrl, downloadPath);

                    // The download lands in temp.msi and is renamed only after it completes, so
                    // the final name only ever appears on a finished file.
                    File.Move(downloadPath, installPath);

                    Log.Info("Downloaded new driver version");
                }

                HasDriverUpdateAvailable = true;

                CloseCheckForDriverUpdateWindow();
                // The release window is not shown over a running firmware upgrade or a pending
                // downgrade. HasDriverUpdateAvailable is still set for later.
                if (!IsUpgradingFirmware && !IsFirmwareDowngradeRequired)
                {
                    CloseNewFirmwareReleaseWindow();
                    BringToForeground();
                    ShowNewDriverReleaseWindow();
                }
            }

            // Also reached when the versions match, ending a user-started check.
            IsCheckingForDriverUpdates = false;
        }

        /// <summary>
        /// Sends the current configuration first and then expects exactly one installer in the
        /// updates folder. A count other than one runs CheckForDriverUpdate again instead of
        /// installing.
        /// </summary>
        private async void InstallDriverUpdate()
        {
            try
            {
                Log.Info("Saving configuration before installing");
                await SaveUserConfigurationAsync();
                Log.Info("Starting install of new driver version");
                var driverUpdatesDirPath = IOPath.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    DisplayStrings.TelbedexFolderName, DisplayStrings.DriverUpdatesFolderName);
                Directory.CreateDirectory(driverUpdatesDirPath);
                string[] filePaths = Directory.GetFiles(driverUpdatesDirPath);
                if (filePaths.Length != 1)
                {
                    await CheckForDriverUpdate();
                    return;
                }

                // A downgrade installer moves the channel back to public in the channel file
                // before launching.
                if (HasDowngradeInstaller)
                {
                    ChannelSetting.Alpha = string.Empty;
                    ChannelSetting.Beta = string.Empty;
                    _fileService.SaveChannelFile(ChannelSetting);
                }

                // Clearing this makes the next launch after installation run the settings upgrade
                // in Setup and show the window.
                Settings.Default.HasBeenOpenedSinceInstallOrUpgrade = false;
                Settings.Default.Save();

                // The .msi path is handed to Process.Start, and the app shuts down straight after
                // launching it.
                Process.Start(filePaths.Single());

                ShutDown();
            }
            catch (Exception e)
            {
                Log.Error($"Error installing driver update: {e}");
                DisplaySomethingWentWrongMessage();
            }
        }

        private async Task DownloadDriverUpdate(string url, string filePath)
        {
            // Downloads the file at url to filePath. The returned task completes when the download
            // ends.
            var webClient = new WebClient();
            await webClient.DownloadFileTaskAsync(new Uri(url), filePath);
        }

        /// <summary>
        /// Closes the firmware prompts, requires either a connected mouse or a bootloader, and runs
        /// MouseService.UpgradeFirmwareAsync while progress flags drive the progress window. On
        /// success, a re-save prompt may be queued for after the progress window closes.
        /// </summary>
        private async void UpgradeFirmware()
        {
            try
            {
                WindowService.Current.CloseNewFirmwareReleaseWindowDialog();
                WindowService.Current.CloseFirmwareNeedsDowngradeWindowDialog();

                // A mouse that is already in its bootloader can be upgraded even though no normal
                // connection exists.
                if (!IsMouseConnected && !ZUpgradeManager.ZUpgradeManager.ABootloaderIsPresent())
                {
                    WindowService.Current.ShowNoMouseDetectedWindowDialog();
                    return;
                }

                var shouldPromptToResaveConfig = false;
                if (IsMouseConnected)
                {
                    // The re-save question is asked only while the mouse is connected, before the
                    // upgrade starts.
                    shouldPromptToResaveConfig = await MouseService.ShouldPromptToResaveConfig();
                }

                // Progress state is reset before the upgrade begins, so the window does not show
                // values left from an earlier attempt.
                UpgradeProgress = 0;
                IsFirmwareUpdateWaitingForBootloader = false;
                FinishedUpgradingFirmware = false;
                IsUpgradingFirmware = true;
                var result = await MouseService.UpgradeFirmwareAsync();
                if (result.Succeeded)
                {
                    IsFirmwareUpdateRequired = false;
                }
                else
                {
                    Log.Info($"Upgrade attempt failed: {result.ResultString}  {result.Message}");
                    CloseUpgradeProgressWindow();
                    // A server-contact failure is recognised by matching its ResultString with a
                    // freshly built FailureContactingServer result. An upgrade already in progress
                    // shows no error, and every other failure shows its result code.
                    if (result.ResultString ==
                        UpgradeResult.FailureContactingServer(true, null).ResultString)
                    {
                        MessageNotificationInteractionRequest.Raise(new Notification
                        {
                            Title = DisplayStrings.ErrorLabel,
                            Content = DisplayStrings.NotConnectedToInternetWarning
                        });
                    }
                    else if (result.ResultCode !=
                             UpgradeResult.UpgradeAlreadyInProgress().ResultCode)
                    {
                        DisplaySomethingWentWrongMessage(result.ResultCode);
                    }

                    IsUpgradingFirmware = false;
                    return;
                }

                IsUpgradingFirmware = false;
                // Waits seven seconds after the upgrade before FinishedUpgradingFirmware is set to
                // true.
                await Task.Delay(TimeSpan.FromSeconds(7));
                FinishedUpgradingFirmware = true;
                // The flag is read later by CheckForResaveConfigToFlashWithPopup when the progress
                // window closes with the mouse connected.
                if (result.Succeeded & shouldPromptToResaveConfig)
                {
                    _shouldPromptToResaveConfigOnNextConnect = true;
                }
            }
            catch (HttpRequestException)
            {
                // Closing the progress window also runs the re-save and calibration checks when
                // the mouse is connected.
                CloseUpgradeProgressWindow();
                MessageNotificationInteractionRequest.Raise(new Notification
                {
                    Title = DisplayStrings.SorryLabel,
                    Content = DisplayStrings.InternetRequiredForFWUpgradeLabel
                });
            }
            catch (Exception e)
            {
                Log.Error("Exception during firmware update", e);
                CloseUpgradeProgressWindow();
                DisplaySomethingWentWrongMessage();
            }
            finally
            {
                // Runs on every exit from the try, including the no-mouse return and failures, so
                // connection attempts always start again.
                MouseService.StartTryingToConnectToMouse();
            }
        }

        private void StartCalibrationProcess()
        {
            // Starting is ignored unless calibration is Idle. This keeps repeated calls from
            // stacking progress windows.
            if (CalibrationGuiState == CalibrationProcessGuiState.Idle)
            {
                CalibrationGuiState = CalibrationProcessGuiState.Start;
                WindowService.Current.ShowTiltCalibrationProgressWindowDialog();
            }
        }

        /// <summary>
        /// Acts only in the Prepare state and moves to InProgress at once, so a second trigger
        /// during the run is ignored. Failure or no mouse closes the window and returns to Idle,
        /// and success moves to Complete.
        /// </summary>
        private async void DoTiltCalibration()
        {
            if (CalibrationGuiState == CalibrationProcessGuiState.Prepare)
            {
                CalibrationGuiState = CalibrationProcessGuiState.InProgress;
                try
                {
                    WindowService.Current.CloseNewFirmwareReleaseWindowDialog();
                    WindowService.Current.CloseFirmwareNeedsDowngradeWindowDialog();

                    // The mouse may have disconnected between the Prepare step and now.
                    if (!IsMouseConnected)
                    {
                        WindowService.Current.ShowNoMouseDetectedWindowDialog();
                        WindowService.Current.CloseTiltCalibrationProgressWindowDialog();
                        CalibrationGuiState = CalibrationProcessGuiState.Idle;
                        return;
                    }

                    var result = await MouseService.CalibrateTiltAsync();

                    // A non-success result is shown with its numeric value as the error code.
                    if (result != CalibrationResult.Success)
                    {
                        Log.Info($"Calibration attempt failed: {Enum.GetName(typeof(CalibrationResult), result)}  {(int) result}");
                        WindowService.Current.CloseTiltCalibrationProgressWindowDialog();
                        CalibrationGuiState = CalibrationProcessGuiState.Idle;
                        DisplaySomethingWentWrongMessage((int) result);
                        return;
                    }

                    // Recording calibration stops ShowCalibrationIfRequired from prompting again
                    // and lets ShouldMinimiseOnLoading become true.
                    Settings.Default.HasDoneCalibration = true;
                    Settings.Default.Save();
                    CalibrationGuiState = CalibrationProcessGuiState.Complete;
                }
                catch (Exception e)
                {
                    Log.Error("Exception during tilt calibration", e);
                    WindowService.Current.CloseTiltCalibrationProgressWindowDialog();
                    CalibrationGuiState = CalibrationProcessGuiState.Idle;
                    DisplaySomethingWentWrongMessage();
                }
                finally
                {
                    // Runs only for calls that passed the Prepare check, because the try sits
                    // inside that if.
                    MouseService.StartTryingToConnectToMouse();
                }
            }
        }

        private void CloseTiltCalibration()
        {
            // Closing after a completed run records calibration again. Closing from any other
            // state drops back to Idle without recording it.
            if (CalibrationGuiState == CalibrationProcessGuiState.Complete)
            {
                Settings.Default.HasDoneCalibration = true;
                Settings.Default.Save();
            }

            WindowService.Current.CloseTiltCalibrationProgressWindowDialog();
            CalibrationGuiState = CalibrationProcessGuiState.Idle;
        }

        private void PrepareForCalibration()
        {
            // Moves from Start to Prepare only, which enables DoTiltCalibration.
            if (CalibrationGuiState == CalibrationProcessGuiState.Start)
            {
                CalibrationGuiState = CalibrationProcessGuiState.Prepare;
            }
        }

        private static void CloseMemoryExceededWindow()
        {
            WindowService.Current.CloseMemoryExceededWindowDialog();
        }
        private void CloseUpgradeProgressWindow()
        {
            WindowService.Current.CloseUpgradeProgressWindowDialog();
            // The follow-up steps run only with a connected mouse, because they may write to it.
            if (MouseService.IsMouseConnected)
            {
                CheckForResaveConfigToFlashWithPopup();
            }
        }
        /// <summary>
        /// Offers once to keep or clear the mouse configuration after a firmware upgrade, then
        /// prompts for calibration if it has never been done.
        /// </summary>
        private void CheckForResaveConfigToFlashWithPopup()
        {
            if (_shouldPromptToResaveConfigOnNextConnect)
            {
                // Cleared before the dialog, so the prompt appears only once per upgrade.
                _shouldPromptToResaveConfigOnNextConnect = false;
                CustomButtonConfirmationInteractionRequest.Raise(
                    new CustomButtonConfirmation
                    {
                        Title = "",
                        Content = DisplayStrings.ResaveConfigContent,
                        DeclineButton = DisplayStrings.ClearButton,
                        ConfirmationButton = DisplayStrings.SaveButton
                    },
                    async c =>
                    {
                        // Save sends the configuration to RAM and then writes RAM to flash. Clear
                        // resets the mouse's configuration instead.
                        if (c.Confirmed)
                        {
                            await SaveUserConfigurationAsync();
                            await MouseService.SaveRamToFlash();
                        }
                        else
                        {
                            await MouseService.ResetConfiguration();
                        }

                        ShowCalibrationIfRequired();
                    }
                );
            }

            // Also runs while the dialog above is still open. The Idle check in
            // StartCalibrationProcess makes the later call in the callback do nothing if
            // calibration has already started.
            ShowCalibrationIfRequired();
        }

        private static void CloseNoMouseDetectedWindow()
        {
            WindowService.Current.CloseNoMouseDetectedWindowDialog();
        }

        private static void CloseNewFirmwareReleaseWindow()
        {
            WindowService.Current.CloseNewFirmwareReleaseWindowDialog();
        }

        private static void CloseNewDriverReleaseWindow()
        {
            WindowService.Current.CloseNewDriverReleaseWindowDialog();
        }

        private static void CloseFirmwareNeedsDowngradeWindow()
        {
            WindowService.Current.CloseFirmwareNeedsDowngradeWindowDialog();
        }

        private void ShutDown()
        {
            Log.Info("Shutting down driver");
            // Connection attempts stop before the application shuts down.
            MouseService.StopTryingToConnectToMouse();
            Application.Current.Shutdown();
        }

        private void BringToForeground()
        {
            ((MainWindow) Application.Current.MainWindow).BringToForeground();
        }

        private void FocusWindow()
        {
            ((MainWindow) Application.Current.MainWindow).FocusWindow();
        }

        private void UpdateLoopIds()
        {
            // Covers three levels: the root profile, its sub-profiles and their sub-profiles,
            // keeping only mappings that contain a RepeatWaitStop output action.
            foreach (var am in
                RootProfile.ActionMappings.Concat(
                    RootProfile.SubProfiles.SelectMany(sp => sp.ActionMappings)
                        .Concat(RootProfile.SubProfiles
                            .SelectMany(sp => sp.SubProfiles)
                            .SelectMany(sp => sp.ActionMappings)))
                    .Where(am =>
                        am.ActivationOutputActions.Any(
                            oa => oa.SpecificOutputActionItem.TypeId ==
                                  OutputActionTypeId.RepeatWaitStop)))
            {
                UpdateGoToOutputActionOutputActionLoopId(am);
            }
        }

        private void OnGoToOutputActionOutputActionChangedEvent(
            ActionMapping containingActionMapping)
        {
            // The changed mapping is not used; the whole repeat loop list is rebuilt.
            UpdateRepeatLoops();
        }

        private void ImportConfigurationFromFile()
        {
            var fileDialog = WindowService.Current.GetUserConfigOpenFileDialog();
            var showDialog = fileDialog.ShowDialog();
            // A dialog that is cancelled or closed returns null or false, and both end the import.
            if (showDialog != true)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(fileDialog.FileName))
            {
                MessageNotificationInteractionRequest.Raise(new Notification
                {
                    Title = DisplayStrings.InvalidLabel,
                    Content = DisplayStrings.InvalidLabel
                });

                return;
            }

            Configuration configuration;
            try
            {
                // Reading the file only parses it. The running configuration changes only after
                // the user confirms profiles below.
                configuration = _configurationService.ReadImportConfiguration(fileDialog.FileName);
            }
            catch (UserConfigVersionException e)
            {
                Log.Info($"Config file too new, import failed.", e);
                _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(
                    new Notification
                    {
                        Title = string.Empty,
                        Content = DisplayStrings.ConfigVersionAheadWhenImportingWarningText
                    });
                return;
            }
            catch (Exception e)
            {
                Log.Error($"Bad Config file, import failed.", e);
                DisplaySomethingWentWrongMessage();
                return;
            }

            Log.Info("Loaded configuration from file");

            // The imported root is built as a root profile so it can be offered alongside its
            // sub-profiles.
            var importedRootProfile = ProfileService.Create(configuration.UserConfiguration.RootProfile, true);

            // The root is offered only when it has mappings of its own. An import whose root is
            // empty lists only sub-profiles.
            var profiles = !importedRootProfile.ActionMappings.Any()
                ? new ObservableCollection<ProfileAcceptPair>()
                : new ObservableCollection<ProfileAcceptPair>
                {
                    new ProfileAcceptPair {Name = importedRootProfile.Name, Profile = importedRootProfile}
                };

            foreach (var sp in importedRootProfile.SubProfiles)
            {
                // Indentation shows depth in the selection list: four spaces for a sub-profile,
                // eight for its children. Only these two levels below the root are offered.
                profiles.Add(new ProfileAcceptPair {Name = "    " + sp.Name, Profile = sp});
                profiles.AddRange(sp.SubProfiles.Select(subProfile =>
                    new ProfileAcceptPair {Name = "        " + subProfile.Name, Profile = subProfile}));
            }

            ProfileSelectConfirmationInteractionRequest.Raise(
                new ProfileSelectConfirmation
                {
                    PossibleProfiles = profiles,
                    Title = DisplayStrings.SelectProfilesToImport,
                    Content = string.Empty,
                    IsImporting = true
                },
                async confirmation =>
                {
                    if (!confirmation.Confirmed)
                    {
                        return;
                    }

                    try
                    {
                        // Only the confirmed profiles are loaded, and existing mappings are
                        // cleared if the dialog asked for it. The result is then applied and sent
                        // to the mouse.
                        _configurationService.LoadImportConfiguration(fileDialog.FileName,
                            confirmation.ConfirmedProfiles,
                            confirmation.ShouldClearExistingMappings);
                        ApplyConfiguration();
                        await SaveUserConfigurationAsync();
                    }
                    catch (Exception e)
                    {
                        Log.Error($"Error importing configuration file: {e}");
                        DisplaySomethingWentWrongMessage();
                    }
                });
        }

        private void CloseAddProfilePopup()
        {
            IsAddProfilePopupOpen = false;
        }

        /// <summary>
        /// Finds the logo colour for the selected profile. If the profile has no profile-activated
        /// mapping of its own, the walk goes up through its parents until one does.
        /// </summary>
        private void UpdateLogoColour()
        {
            var profile = SelectedProfile;
            var actionMapping = profile.ProfileActivatedActionMapping;
            while (actionMapping == null)
            {
                profile = ProfileService.GetParentProfile(profile);
                actionMapping = profile.ProfileActivatedActionMapping;
            }

            // First throws when the mapping has no OLED-screen-and-logo-backlight action. The
            // brush comes from its LED set action's first colour.
            var ledSetOutputAction =
                ((OledScreenAndLogoBacklightCompositeOutputAction) actionMapping.ActivationOutputActions.First(
                    oa =>
                        (oa as OledScreenAndLogoBacklightCompositeOutputAction)?.SpecificOutputActionItem.TypeId ==
                        OutputActionTypeId.OledScreenAndLogoBacklight)).LedSetOutputAction;

            LogoColourBrush = ledSetOutputAction.Colour1ColorBrush;
        }

        private void OpenDebugOutputWindow()
        {
            WindowService.Current.ShowDebugOutputWindow(this);
        }

        private void PrepareForClose()
        {
        }

        /// <summary>
        /// Clears any debug output, then sends the configuration only when sync is effectively on
        /// and a mouse is connected. The unsaved flag is cleared only on a successful send.
        /// </summary>
        public async Task SaveUserConfigurationAsync()
        {
            WindowService.Current.DebugOutputWindow?.ClearText();
            if (!IsConnectToMouseChecked || !IsMouseConnected)
            {
                return;
            }

            var sendSuccess = await _configurationService.SaveUserConfigurationAsync();
            if (sendSuccess)
            {
                HasUnsavedConfigurationChanges = false;
            }
        }

        private void ExportConfigurationToFile()
        {
            // The root is always offered here, unlike import, which offers it only when it has
            // mappings.
            var possibleProfiles = new ObservableCollection<ProfileAcceptPair>
            {
                new ProfileAcceptPair {Name = RootProfile.Name, Profile = RootProfile}
            };
            foreach (var sp in RootProfile.SubProfiles)
            {
                possibleProfiles.Add(new ProfileAcceptPair {Name = "    " + sp.Name, Profile = sp});
                possibleProfiles.AddRange(sp.SubProfiles.Select(subProfile =>
                    new ProfileAcceptPair {Name = "        " + subProfile.Name, Profile = subProfile}));
            }

            ProfileSelectConfirmationInteractionRequest.Raise(
                new ProfileSelectConfirmation
                {
                    PossibleProfiles = possibleProfiles,
                    Title = DisplayStrings.SelectProfilesToExport,
                    Content = string.Empty,
                    IsImporting = false
                },
                confirmation =>
                {
                    if (!confirmation.Confirmed)
                    {
                        return;
                    }

                    try
                    {
                        var hadUnsavedConfigurationChanges = HasUnsavedConfigurationChanges;
                        // Example: with sub-profiles A (children A1, A2) and B (child B1),
                        // choosing A and B1 gives primaries [A] with A1 and A2 still attached, and
                        // secondaries [B1] lifted to the top level of the export.
                        var primaryProfiles = RootProfile.SubProfiles.Where(sp =>
                            confirmation.ConfirmedProfiles.Any(p => p.Id == sp.Id)).ToList();
                        var secondaryProfiles = RootProfile.SubProfiles
                            .Except(primaryProfiles)
                            .SelectMany(p => p.SubProfiles)
                            .Where(sp => confirmation.ConfirmedProfiles.Any(p => p.Id == sp.Id)).ToList();

                        // The user configuration is cloned, so the edits below do not touch the
                        // live configuration.
                        var configuration = new Configuration
                        {
                            UserConfiguration = _configurationService.Configuration.UserConfiguration.Clone()
                        };
                        var profile = ProfileService.Create(configuration.UserConfiguration.RootProfile, false);
                        // If the root was not chosen, its own mappings are removed from the
                        // exported copy.
                        if (!confirmation.ConfirmedProfiles.Any(p => p.IsRootProfile))
                        {
                            foreach (var actionMapping in profile.ActionMappings.ToList())
                            {
                                profile.RemoveActionMapping(actionMapping);
                            }
                        }

                        // The ToList snapshot lets the collection be emptied while it is being
                        // enumerated.
                        foreach (var sp in profile.SubProfiles.ToList())
                        {
                            profile.SubProfiles.Remove(sp);
                        }

                        foreach (var sp in primaryProfiles.Concat(secondaryProfiles))
                        {
                            // The chosen profile objects come from the live RootProfile and are
                            // attached to the exported copy's root.
                            profile.SubProfiles.Add(sp);
                        }

                        // Restored to the value from before the edits, so building the export copy
                        // does not leave the unsaved flag changed.
                        HasUnsavedConfigurationChanges = hadUnsavedConfigurationChanges;
                        var saveFileDialog = WindowService.Current.GetUserConfigSaveFileDialog();
                        var showDialog = saveFileDialog.ShowDialog();
                        if (showDialog != true)
                        {
                            return;
                        }

                        if (!string.IsNullOrWhiteSpace(saveFileDialog.FileName))
                        {
                            // Writing over the starter mappings file is refused with a warning,
                            // because Setup copies that file and reset and first run read it.
                            if (saveFileDialog.FileName == FileService.StarterMappingsFilePath)
                            {
                                MessageNotificationInteractionRequest.Raise(new Notification
                                {
                                    Title = DisplayStrings.SorryLabel,
                                    Content = DisplayStrings.OverwriteStarterMappingsWarning
                                });
                            }
                            else
                            {
                                _fileService.WriteConfiguration(
                                    configuration,
                                    saveFileDialog.FileName);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error($"Error importing configuration file: {e}");
                        DisplaySomethingWentWrongMessage();
                    }
                });
        }

        public async Task SaveConfigurationToFlash(bool showMessage)
        {
            // The configuration is sent to RAM first, then RAM is written to flash. If sync is
            // off, the send is skipped but flash is still written from whatever the mouse holds.
            await SaveUserConfigurationAsync();
            if (IsMouseConnected)
            {
                var result = await MouseService.SaveRamToFlash();

                if (result)
                {
                    if (showMessage)
                    {
                        MessageNotificationInteractionRequest.Raise(new Notification
                        {
                            Title = DisplayStrings.SuccessFullySavedToFlashTitle,
                            Content = DisplayStrings.SuccessFullySavedToFlashContent
                        });
                    }
                }
                else
                {
                    DisplaySomethingWentWrongMessage();
                }
            }
            else
            {
                WindowService.Current.ShowNoMouseDetectedWindowDialog();
            }
        }

        private void DisconnectFromMouseInstance()
        {
            MouseService.DisconnectFromMouseInstance();
        }

        private bool CheckFirmwareVersionAndHasDisplayedUpgradeWindow()
        {
            // Compares the mouse's build id with CurrentDeviceVersion. Example: if
            // CurrentDeviceVersion were 50, a mouse on 49 needs an update and one on 51 needs a
            // downgrade. Either case shows a window and returns true, while a match clears both
            // flags and returns false.
            bool displayedWindow = false;
            int buildId = MouseService.GetBuildIdNumber();
            if (buildId < CurrentDeviceVersion)
            {
                // An open calibration is closed and reset, so it does not run on mismatched
                // firmware.
                WindowService.Current.CloseTiltCalibrationProgressWindowDialog();
                CalibrationGuiState = CalibrationProcessGuiState.Idle;
                IsFirmwareUpdateRequired = true;
                BringToForeground();
                WindowService.Current.ShowNewFirmwareReleaseWindowDialog();
                displayedWindow = true;
            }
            else if (buildId > CurrentDeviceVersion)
            {
                WindowService.Current.CloseTiltCalibrationProgressWindowDialog();
                CalibrationGuiState = CalibrationProcessGuiState.Idle;
                IsFirmwareDowngradeRequired = true;
                BringToForeground();
                WindowService.Current.ShowFirmwareNeedsDowngradeWindowDialog();
                displayedWindow = true;
            }
            else
            {
                IsFirmwareDowngradeRequired = false;
                IsFirmwareUpdateRequired = false;
            }

            return displayedWindow;
        }

        public void SelectMouseButton(ZMouseButton mouseButton)
        {
            // Null is published first, then the new filter, so subscribers see the selection
            // cleared before the new one arrives.
            CurrentActionMappingFilter = null;
            SelectedMouseButton = mouseButton;
            // Default filter: toggle mappings for exactly this button. The category name is the
            // key whose value is this button, and First throws if the button has no entry.
            var actionMappingFilter = new ActionMappingFilter
            {
                InputActionTypeId = InputActionTypeId.ButtonToggle,
                CategoryName = DisplayStringCollections.ZMouseInputButtons
                    .First(z => z.Value == mouseButton).Key,
                Filter = am =>
                    am.InputAction.SpecificInputActionType.Id ==
                    InputActionTypeId.ButtonToggle &&
                    ((ButtonToggleInputAction) am.InputAction).SelectedMouseButton ==
                    SelectedMouseButton
            };
            if (SelectedMouseButton == ZMouseButton.Middle)
            {
                // The middle button also shows Scroll mappings.
                actionMappingFilter.Filter = am =>
                    (am.InputAction.SpecificInputActionType.Id == InputActionTypeId.ButtonToggle &&
                     ((ButtonToggleInputAction) am.InputAction).SelectedMouseButton ==
                     ZMouseButton.Middle) ||
                    am.InputAction.SpecificInputActionType.Id == InputActionTypeId.Scroll;
            }
            else if (SelectedMouseButton == ZMouseButton.TriggerLeftPush ||
                     SelectedMouseButton == ZMouseButton.TriggerLeftPull)
            {
                // Push and pull of the left trigger share one filter and one label, so either
                // button shows both. The right trigger below works the same way.
                actionMappingFilter.CategoryName = DisplayStrings.LeftTriggerLabel;
                actionMappingFilter.Filter = am =>
                    am.InputAction.SpecificInputActionType.Id == InputActionTypeId.ButtonToggle &&
                    (((ButtonToggleInputAction) am.InputAction).SelectedMouseButton ==
                     ZMouseButton.TriggerLeftPush
                     ||
                     ((ButtonToggleInputAction) am.InputAction).SelectedMouseButton ==
                     ZMouseButton.TriggerLeftPull);
            }
            else if (SelectedMouseButton == ZMouseButton.TriggerRightPush ||
                     SelectedMouseButton == ZMouseButton.TriggerRightPull)
            {
                actionMappingFilter.CategoryName = DisplayStrings.RightTriggerLabel;
                actionMappingFilter.Filter = am =>
                    am.InputAction.SpecificInputActionType.Id == InputActionTypeId.ButtonToggle &&
                    (((ButtonToggleInputAction) am.InputAction).SelectedMouseButton ==
                     ZMouseButton.TriggerRightPush
                     ||
                     ((ButtonToggleInputAction) am.InputAction).SelectedMouseButton ==
                     ZMouseButton.TriggerRightPull);
            }

            CurrentActionMappingFilter = actionMappingFilter;

            // Navigation happens only when needed. The filter event above updates an already open
            // ActionMappingsView.
            if (CurrentViewName != "ActionMappingsView")
            {
                GoToView("ActionMappingsView");
            }
        }

        private void SetActionMappingFilter(ActionMappingFilter actionMappingFilter)
        {            
            // Clears the mouse-button selection, so a category filter and a button highlight are
            // never both shown.
            SelectedMouseButton = null;
            CurrentActionMappingFilter = actionMappingFilter;
            if (CurrentViewName != "ActionMappingsView")
            {
                GoToView("ActionMappingsView");
            }
        }

        internal async void SetActiveProfile(Profile profile)
        {
            try
            {
                // The new active profile is written to ProfileService and sent to the mouse
                // straight away, if sync allows it.
                ActiveProfile = profile;
                await SaveUserConfigurationAsync();
            }
            catch (Exception e)
            {
                Log.Error($"Error setting active profile {e}");
                DisplaySomethingWentWrongMessage();
            }
        }

        #region Events

        private void OnLogoColourChanged(SolidColorBrush colour)
        {
            LogoColourBrush = colour;
        }

        private void OnNavigationRequested(NavigationRequest navigationRequest)
        {
            // Other view models request navigation through the event, and it goes through GoToView
            // so CurrentViewName stays in step.
            GoToView(navigationRequest.ViewName, navigationRequest.RegionName,
                navigationRequest.NavigationParameters);
        }

        private void GoToViewWithViewName(string viewName)
        {
            GoToView(viewName, parameters: null);
        }

        private void GoToView(string viewName, string regionName = UiConstants.MainRegionName,
            NavigationParameters parameters = null)
        {
            // CurrentViewName is set right after the request without waiting for navigation to
            // finish. ButtonClicked and SelectMouseButton compare against it.
            _regionManager.RequestNavigate(regionName, NavigationUriFactory.RelativeUri(viewName), parameters);

            CurrentViewName = viewName;
        }

        #endregion
        #region Configuration
        private void LoadConfiguration(string filePath = null)
        {
            // The configuration is loaded into the service first, then ApplyConfiguration builds
            // profiles from it.
            _configurationService.LoadConfiguration(filePath);
            ApplyConfiguration();
        }
        private void ApplyConfiguration()
        {
            ProfileService.ApplyConfiguration(_configurationService.Configuration);
            // After every apply, the left button's mappings are selected, which also navigates to
            // ActionMappingsView.
            SelectMouseButton(ZMouseButton.Left);
        }
        #endregion

        #region Profiles

        private void AddProfile(string profileName)
        {
            // The popup closes before the profile is added.
            IsAddProfilePopupOpen = false;
            ProfileService.AddProfile(profileName);
        }

        private void PopulateMenuButtons()
        {
            // The "all mappings" filter shows every mapping except SystemEvent ones. Those hold
            // profile-level settings such as the DPI setup on MouseConnect.
            AllInputActionsButton = new ActionMappingFilterButton
            {
                Label =
                    String.Format(DisplayStrings.AllMappingsButton, SelectedProfile.Name),
                IconName = "AllInputActions",
                Command = SetActionMappingFilterCommand,
                CommandParameter = new ActionMappingFilter
                {
                    InputActionTypeId = InputActionTypeId.ButtonToggle,
                    CategoryName =
                        String.Format(DisplayStrings.AllLabel, SelectedProfile.Name),
                    Filter = am => !(am.InputAction.SpecificInputActionType.Id ==
                        InputActionTypeId.SystemEvent)
                }
            };
            ColumnZeroMousePositionButtons = new List<ActionMappingFilterButton>
            {
                new ActionMappingFilterButton
                {
                    // Tilt buttons match both ZAngle and Angle input types. Left-right uses the X
                    // axis with the GunGrip angle type, and forward-back uses Y with Laptop.
                    Label = DisplayStrings.TiltLeftRightButton,
                    IconName = "TiltLeftRight",
                    CommandParameter = new ActionMappingFilter
                    {
                        InputActionTypeId = InputActionTypeId.Angle,
                        CategoryName = DisplayStrings.TiltLeftRightLabel,
                        ExtraParameter = ImuAngleType.GunGrip,
                        Filter = am => (am.InputAction.SpecificInputActionType.Id == InputActionTypeId.ZAngle || am.InputAction.SpecificInputActionType.Id ==
                                        InputActionTypeId.Angle) && ((AngleInputAction) am.InputAction).Axis == AngleAxis.X
                    }
                }
            }; 

            ColumnOneMousePositionButtons = new List<ActionMappingFilterButton>
            {
                new ActionMappingFilterButton
                {
                    Label = DisplayStrings.TiltForwardBackButton,
                    IconName = "TiltForwardBack",
                    CommandParameter = new ActionMappingFilter
                    {
                        InputActionTypeId = InputActionTypeId.Angle,
                        CategoryName = DisplayStrings.TiltForwardBackLabel,
                        ExtraParameter = ImuAngleType.Laptop,
                        Filter = am => (am.InputAction.SpecificInputActionType.Id == InputActionTypeId.ZAngle || am.InputAction.SpecificInputActionType.Id ==
                                        InputActionTypeId.Angle) && ((AngleInputAction) am.InputAction).Axis == AngleAxis.Y
                    }
                }
            };

            // The command is assigned after construction, once for every tilt button in both
            // columns.
            foreach (var button in ColumnZeroMousePositionButtons.Union(ColumnOneMousePositionButtons))
            {
                button.Command = SetActionMappingFilterCommand;
            }
        }

        #endregion

        public void ShowUpgradeFirmwareWindow()
        {
            WindowService.Current.ShowFirmwareUpgradeWindow();
        }
        public List<ushort> GetSelectedProfileDpiLevels()
        {
            // With no MouseConnect system-event mapping, the profile reports a single DPI level.
            if (!SelectedProfile.ActionMappings.Any(am =>
                am.InputAction.SpecificInputActionType.Id ==
                InputActionTypeId.SystemEvent && 
                ((SystemEventInputActionType)am.InputAction.SpecificInputActionType).Code == SystemEventCode.MouseConnect))
            {
                return new List<ushort> { 1 };
            }

            // Single requires exactly one MouseConnect mapping and exactly one DpiConfigure action
            // in it. Anything else throws InvalidOperationException.
            var dpiConfigureOutputAction =
                ((DpiConfigureCompositeOutputAction)
                    SelectedProfile.ActionMappings.Single(am =>
                            am.InputAction.SpecificInputActionType.Id ==
                            InputActionTypeId.SystemEvent &&
                            ((SystemEventInputActionType)am.InputAction.SpecificInputActionType).Code ==
                            SystemEventCode.MouseConnect).ActivationOutputActions.Single(oa =>
                            oa.SpecificOutputActionItem.TypeId ==
                            OutputActionTypeId.DpiConfigure))
                .DpiConfigureOutputAction;

            // Levels are numbered from one. Example: three configured DPI levels give [1, 2, 3].
            return Enumerable.Range(0, dpiConfigureOutputAction.DpiLevels.Count)
                .Select(n => Convert.ToUInt16(n + 1)).ToList();
        }

        private void UpdateGoToOutputActionOutputActionLoopId(ActionMapping actionMapping)
        {
            ((RepeatWaitStopCompositeOutputAction) actionMapping.ActivationOutputActions.First(oa =>
                    oa is RepeatWaitStopCompositeOutputAction)).GoToOutputActionOutputAction
                    .LoopId = SelectedProfile?.GetLoopIdForActionMappingWithGoToOutputActionOutputAction(actionMapping) ?? new LoopId();
        }

        public void UpdateRepeatLoops()
        {
            // Without a selected profile the list is left as it was.
            if (SelectedProfile == null)
            {
                return;
            }

            RepeatLoops.Clear();
            // Index 0 is always a default LoopId, before any real loops are added.
            RepeatLoops.Add(new LoopId());

            foreach (var actionMapping in SelectedProfile.ActionMappings)
            {
                if (actionMapping.ActivationOutputActions
                    .Where(oa => oa.SpecificOutputActionItem.TypeId == OutputActionTypeId.RepeatWaitStop).ToList()
                    .Any())
                {
                    // Example: a RepeatWaitStop in the third mapping whose GoTo index is 2 adds
                    // MappingId 2, ActionIndex 2. Convert.ToByte accepts only values from 0 to
                    // 255.
                    var mappingId = SelectedProfile.ActionMappings.IndexOf(actionMapping);

                    try
                    {
                        // Single throws InvalidOperationException when a mapping holds more than
                        // one RepeatWaitStop action, which leads to the warning below.
                        var goToIndex =
                            ((RepeatWaitStopCompositeOutputAction) actionMapping.ActivationOutputActions.Single(oa =>
                                oa.SpecificOutputActionItem.TypeId ==
                                OutputActionTypeId.RepeatWaitStop))
                                .GoToOutputActionOutputAction.Index;

                        RepeatLoops.Add(new LoopId
                        {
                            MappingId = Convert.ToByte(mappingId),
                            ActionIndex = Convert.ToByte(goToIndex)
                        });
                    }
                    catch (InvalidOperationException)
                    {
                        MessageNotificationInteractionRequest.Raise(
                            new Notification
                            {
                                Title = DisplayStrings.SorryLabel,
                                Content = DisplayStrings.LimitOfOneRepeatFromOutputActionLabel
                            });
                        // The extra action is removed later on the current thread's dispatcher,
                        // not while this rebuild is running. The last RepeatWaitStop is the one
                        // removed.
                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            actionMapping.ActivationOutputActions.Remove(actionMapping.ActivationOutputActions.Last(oa =>
                                oa.SpecificOutputActionItem.TypeId == OutputActionTypeId.RepeatWaitStop));
                        }));
                    }
                }
            }
        }
    }
}
