/*
 * Collects the UI layer's shared ranges, step sizes, font sizes, keys, names and fixed
 * identifiers, plus two enums that classify user inputs and outputs and a factory for the generic
 * error Notification. Several stored values are ushort and ten times their display counterparts,
 * so each such pair must change together.
 */
using ZMouseUI.WpfInfrastructure.Resources;
using Prism.Interactivity.InteractionRequest;
using System;

namespace ZMouseUI.WpfInfrastructure
{
    public static class UiConstants
    {
        public const string ActionMappingEditActivationOutputsKey = "EditActivationOutputs";
        public const string ActionMappingKey = "ActionMapping";
        public const double AlternateOutputActionCountMax = 99;
        public const double AlternateOutputActionCountMin = 2;
        public const double AngleRangeMax = 180;
        public const double AngleRangeMin = 0;
        public const string ApplicationUniqueEventName = "4e662f88-4576-49ff-bd0b-f9e3212514c7";
        public const string ApplicationUniqueMutexName = "4a44855e-e100-4b14-b0eb-003014dd35a3";
        /// <summary>
        /// Ten times the display scale: 3600 = TiltTotalRange 360 × 10 and 1800 = TiltMidpoint 180
        /// × 10.
        /// </summary>
        public const ushort ConfigAngleRangeMax = 3600;
        public const ushort ConfigAngleRangeMidpoint = 1800;
        public const ushort ConfigAngleRangeMin = 0;
        /// <summary>
        /// Same tenfold scaling: 1000 = PercentageRangeMax 100 × 10.
        /// </summary>
        public const ushort ConfigPercentageRangeMax = 1000;
        public const ushort ConfigPercentageRangeMidpoint = 500;
        public const ushort ConfigPercentageRangeMin = 0;
        /// <summary>
        /// Equals DelayMaxSeconds × 1000, so the two caps must stay in step.
        /// </summary>
        public const double DelayMaxMilliseconds = 1000000;
        public const double DelayMaxSeconds = 1000;
        public const double DelayMin = 0;
        public const int DesiredBuildId = 185;
        public const int FirstMouseVersionWithBootConfigExt = 182;
        public const double DoubleClickSpeedMax = 10;
        public const double DoubleClickSpeedMin = 0;
        public const double DpiLargeStepSize = 1000;
        public const double DpiMax = 12000;
        public const double DpiMin = 100;
        public const double DpiStepSize = 100;
        public static readonly Uri DriverChangelogUrl = new Uri(@"https://www.mousemaker.example/changelog-z-drivers/");
        public const string DriverIntroductionUrl = @"https://www.mousemaker.example/video2.html";
        public const int ConfigCompatibilityVersionDefault = 0;
        public const int ConfigCompatibilityVersionForOldDriverVersions = 1;
        /// <summary>
        /// Because this is a const, its value (1, not the default 0) is copied into referencing
        /// assemblies at compile time, so changing it means rebuilding them.
        /// </summary>
        public const int ConfigCompatibilityVersion = ConfigCompatibilityVersionForOldDriverVersions;
        public const double FontSizeHeader = 24;
        public const double FontSizeLarge = 16;
        public const double FontSizeNormal = 14;
        public const double FontSizeProfileButton = 18;
        public const double FontSizeSmall = 12;
        public const ushort ForceClickDefaultHysteresis = 10;
        /// <summary>
        /// Static readonly rather than const, so unlike their neighbours they can't serve as
        /// attribute arguments or case labels.
        /// </summary>
        public static readonly ushort ForceClickDeactivationMinimum = 1;
        public static readonly ushort ForceClickDeactivationMaximum = 99;
        public const double ForceSensitivityActivationMaximum = 99;
        public const double ForceSensitivityActivationMinimum = 10;
        public const double HapticFeedbackStrengthMax = 120d;
        public const double HapticFeedbackStrengthMin = 0d;
        public const double HapticFeedbackStrengthStepSize = 1d;
        public const double HapticFeedbackTimeMaxSeconds = 10d;
        public const double HapticFeedbackTimeMinSeconds = 0d;
        public const double HapticFeedbackTimeStepSizeSeconds = 0.1;
        public static readonly TimeSpan FirmwareUpgradeTimeout = TimeSpan.FromSeconds(140);
        public const double JoystickStickRangeMultiplier = 5;
        public const string MainRegionName = "MainRegionName";
        public const ushort MaximumProfileNameLength = 18;
        public const int OledCustomMessageMaxLength = 18;
        public const double PercentageRangeMax = 100;
        public const double PercentageRangeMin = 0;
        public const double PercentageStepSize = 1;
        public const string ProfileNamesKey = "ProfileNames";
        public const double ScrollSpeedMax = 10;
        public const double ScrollSpeedMin = 0;
        /// <summary>
        /// Multiplied by TiltRangeMultiplier 10, the 1 to 179.9 display range in 0.1 steps becomes
        /// 10 to 1799, just below the scaled midpoint 1800.
        /// </summary>
        public const double TiltAngleMaximum = 179.9;
        public const double TiltAngleMinimum = 1;
        public const double TiltAngleSensitivityMinimum = 0.5;
        public const double TiltAngleStepSize = 0.1;
        public const double TiltMidpoint = 180;
        public const double TiltRangeMultiplier = 10;
        /// <summary>
        /// 1790 and 1810 are 179 and 181 × 10, which leaves 10 on each side of the scaled midpoint
        /// 1800.
        /// </summary>
        public const double TiltScaledLowerRangeMax = 1790;
        public const double TiltScaledUpperRangeMin = 1810;
        public const double TiltTotalRange = 360;
        public const double UshortMaxValue = 65535;
        public const double UshortMinValue = 0;
        public const string ZFirmwareFileName = @"ZMFW.hex";

        /// <summary>
        /// Values count up from 0 in declaration order (KeyboardKey is 7), so inserting or
        /// reordering a member shifts every later value wherever these are stored as numbers.
        /// </summary>
        public enum UserInputType
        {
            MouseButton = 0,
            MouseMovement,
            ScrollWheel,
            ForceClick,
            Tilt,
            Pivot,
            LightTap,
            KeyboardKey
        }

        /// <summary>
        /// Also numbered from 0, ending with ProfilesAndSettings at 9.
        /// </summary>
        public enum UserOutputType
        {
            DoNothing = 0,
            MouseClicksAndScrolling,
            KeyboardAndMedia,
            TactileFeedback,
            OledScreenAndLogoBacklight,
            RepeatWaitStop,
            GameController,
            MousePointerMovement,
            DpiAndTracking,
            ProfilesAndSettings
        }

        /// <summary>
        /// Title joins the two labels with a comma, a line break and a closing period. The default
        /// resultCode 0 leaves Content's first line empty, so Content starts with a newline; 5
        /// gives "Error: 5", a newline, then the continue prompt.
        /// </summary>
        public static Notification SorrySomethingWentWrongNotification(int resultCode = 0)
        {
            return new Notification
            {
                Title = $"{DisplayStrings.SorryLabel},\n{DisplayStrings.SomethingWentWrongLabel}.",
                Content = $"{(resultCode == 0 ?  string.Empty : $"Error: {resultCode}")}\n{DisplayStrings.PressEnterToContinue}",
            };
        }
    }
}
