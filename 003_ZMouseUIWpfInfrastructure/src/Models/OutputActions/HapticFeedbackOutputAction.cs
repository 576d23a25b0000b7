/*
 * Presents a haptic item for the UI. Its single stored HapticFeedbackOption is split into two
 * independent properties, pattern type (preset or configured) and a wait flag, and every set
 * recombines both into one option. Strength is scaled between a 0–120 UI range and the stored
 * value. Duration is clamped and shown in seconds.
 */
using System.Runtime.CompilerServices;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class HapticFeedbackOutputAction : OutputAction
    {
        public readonly HapticFeedbackOutputActionItem HapticFeedbackOutputActionItem;

        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => HapticFeedbackOutputActionItem;
        /// <summary>
        /// Time10ms is in units of 10 ms, so dividing by 100.0 gives seconds. For example, 250 is
        /// shown as 2.5.
        /// </summary>
        public override string OutputDisplayString => string.Format(DisplayStrings.VibrateLabel, StrengthPercentage,Time10ms/100.0);

        /// <summary>
        /// Default and PresetForNext map to Preset, and every other option maps to Configured.
        /// </summary>
        public HapticPatternType HapticPatternType
        {
            get
            {
                if ((HapticFeedbackOutputActionItem.HapticFeedbackOption == HapticFeedbackOption.Default) ||
                    (HapticFeedbackOutputActionItem.HapticFeedbackOption == HapticFeedbackOption.PresetForNext))
                {
                    return HapticPatternType.Preset;
                }

                return HapticPatternType.Configured;
            }
            // Each setter passes the other property's current value, so only one half of the
            // combined option changes.
            set { SetHapticFeedbackOption(value, ShouldWait); }
        }

        public bool ShouldWait
        {
            // False for Default and ConfiguredNotForNext, and true for every other option.
            get { return ((HapticFeedbackOutputActionItem.HapticFeedbackOption != HapticFeedbackOption.Default) && (HapticFeedbackOutputActionItem.HapticFeedbackOption != HapticFeedbackOption.ConfiguredNotForNext)); }
            set { SetHapticFeedbackOption(HapticPatternType, value); }
        }

        public byte StrengthPercentage
        {
            // The UI value is the stored value times 1.2, rounded by Convert.ToByte to the nearest
            // whole number with ties to even. For example, stored 50 shows as 60.
            get { return System.Convert.ToByte(HapticFeedbackOutputActionItem.StrengthPercentage * 1.2); }
            set
            {
                // The UI range is capped at 120, which stores 100. A value of 61 becomes 61 / 1.2
                // = 50.83, which is stored as 51.
                if (value > 120)
                    value = 120;
                SetProperty(HapticFeedbackOutputActionItem, nameof(HapticFeedbackOutputActionItem.StrengthPercentage), System.Convert.ToByte(value / 1.2));
            }
        }

        public ushort Time10ms
        {
            get { return HapticFeedbackOutputActionItem.Time10ms; }
            set
            {
                // Capped at 1000 units of 10 ms, which is 10 seconds.
                if (value > 1000)
                    value = 1000;
                SetProperty(HapticFeedbackOutputActionItem, nameof(HapticFeedbackOutputActionItem.Time10ms), value);
            }
        }

        public byte ConfiguredOnPeriod10ms
        {
            get { return HapticFeedbackOutputActionItem.ConfiguredOnPeriod10ms; }
            set { SetProperty(HapticFeedbackOutputActionItem, nameof(HapticFeedbackOutputActionItem.ConfiguredOnPeriod10ms), value); }
        }

        public byte ConfiguredOffPeriod10ms
        {
            get { return HapticFeedbackOutputActionItem.ConfiguredOffPeriod10ms; }
            set { SetProperty(HapticFeedbackOutputActionItem, nameof(HapticFeedbackOutputActionItem.ConfiguredOffPeriod10ms), value); }
        }

        public byte PresetPattern
        {
            get { return HapticFeedbackOutputActionItem.PresetPattern; }
            set { SetProperty(HapticFeedbackOutputActionItem, nameof(HapticFeedbackOutputActionItem.PresetPattern), value); }
        }
        
        public HapticFeedbackOutputAction(HapticFeedbackOutputActionItem hapticFeedbackOutputActionItem  )
        {
            HapticFeedbackOutputActionItem = hapticFeedbackOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.Haptic;
        }

        /// <summary>
        /// Preset with no wait gives Default, Preset with wait gives PresetForNext, Configured with
        /// no wait gives ConfiguredNotForNext, and Configured with wait gives Configured. Any other
        /// pattern type falls back to Default.
        /// </summary>
        private void SetHapticFeedbackOption(HapticPatternType patternType, bool shouldWait)
        {
            HapticFeedbackOption option = HapticFeedbackOption.Default;
            if (patternType == HapticPatternType.Preset && shouldWait)
                option = HapticFeedbackOption.PresetForNext;
            if (patternType == HapticPatternType.Configured && !shouldWait)
                option = HapticFeedbackOption.ConfiguredNotForNext;
            if (patternType == HapticPatternType.Configured && shouldWait)
                option = HapticFeedbackOption.Configured;

            SetProperty(HapticFeedbackOutputActionItem, nameof(HapticFeedbackOutputActionItem.HapticFeedbackOption), option);
        }
    }
}
