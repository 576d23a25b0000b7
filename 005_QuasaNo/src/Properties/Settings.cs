using System.Configuration;

namespace QuasaNo.Properties
{
    /// <summary>
    /// The program's user settings (the settings file the main window view model reads and saves).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HasBeenRunBefore
        {
            get => (bool)this[nameof(HasBeenRunBefore)];
            set => this[nameof(HasBeenRunBefore)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HasBeenOpenedSinceInstallOrUpgrade
        {
            get => (bool)this[nameof(HasBeenOpenedSinceInstallOrUpgrade)];
            set => this[nameof(HasBeenOpenedSinceInstallOrUpgrade)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShouldShowDriverIntroductionWindow
        {
            get => (bool)this[nameof(ShouldShowDriverIntroductionWindow)];
            set => this[nameof(ShouldShowDriverIntroductionWindow)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HasDoneCalibration
        {
            get => (bool)this[nameof(HasDoneCalibration)];
            set => this[nameof(HasDoneCalibration)] = value;
        }
    }
}
