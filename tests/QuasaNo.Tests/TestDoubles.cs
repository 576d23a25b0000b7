// Test doubles for the parts of 005 (QuasaNo) that are WPF and so are not compiled into this net10.0 test
// project: the main window view model the other view models read, the window service that opens windows,
// and a mouse service with no mouse plugged in. Only the members the compiled code calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using QuasaNo.Models;
using ZMouseApi.Reports;
using ZMouseApi.Results;
using ZMouseCalibrator;
using ZMouseConfig.SubTypes;
using ZUpgradeManager;

namespace QuasaNo.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private readonly Services.IProfileService _profileService;

        public MainWindowViewModel(Services.IProfileService profileService)
        {
            _profileService = profileService;
        }

        public InteractionRequest<CustomButtonConfirmation> CustomButtonConfirmationInteractionRequest { get; } = new InteractionRequest<CustomButtonConfirmation>();
        public Profile SelectedProfile => _profileService.SelectedProfile;
        public ActionMappingFilter CurrentActionMappingFilter { get; set; }
        public List<LoopId> RepeatLoops { get; set; } = new List<LoopId>();
        public List<KeyValuePair<string, ProfileJumpId>> ProfileJumpIds => _profileService.ProfileJumpIds;
        public List<ushort> GetSelectedProfileDpiLevels() => new List<ushort>();
    }
}

namespace QuasaNo.Services
{
    public class WindowService
    {
        public static WindowService Current { get; } = new WindowService();
        public void ShowInputActionWindowDialog(ActionMapping actionMapping) { }
        public void CloseInputActionWindowDialog() { }
    }
}

namespace QuasaNo.Tests
{
    public class NoMouseService : Services.IMouseService
    {
        public bool IsMouseConnected => false;
        public Task CheckForConnectedMouse() => Task.CompletedTask;
        public void DisconnectFromMouseInstance() { }
        public void StartTryingToConnectToMouse() { }
        public void StopTryingToConnectToMouse() { }
        public Task<UpgradeResult> UpgradeFirmwareAsync() => Task.FromResult<UpgradeResult>(null);
        public Task<CalibrationResult> CalibrateTiltAsync() => Task.FromResult(default(CalibrationResult));
        public Task ResetConfiguration() => Task.CompletedTask;
        public Task UpdateMouseMemoryUsed(byte[] configBytes) => Task.CompletedTask;
        public Task<CommandResult> SetRamConfigData(byte[] bytes) => Task.FromResult<CommandResult>(null);
        public Task<bool> SaveRamToFlash() => Task.FromResult(false);
        public SystemInformation GetSystemInformation() => null;
        public Task<bool> HasMouseBeenFactoryReset() => Task.FromResult(false);
        public Task<bool> HasMouseHadConfigWrittenToFlash() => Task.FromResult(false);
        public Task<bool> ShouldPromptToResaveConfig() => Task.FromResult(false);
        public int GetBuildIdNumber() => 0;
    }
}
