/*
 * Configures haptic feedback from a strength, Time10ms, and an option. The option picks either on
 * and off periods, used for Constant and Custom, or a preset pattern for every other option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class HapticFeedbackOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.HapticFeedback;

        public byte ConfiguredOnPeriod10ms { get; set; } = 1;

        public byte ConfiguredOffPeriod10ms { get; set; } = 0;

        public HapticFeedbackOption HapticFeedbackOption { get; set; }

        public byte StrengthPercentage { get; set; } = 0x53;

        public ushort Time10ms { get; set; } = 7;

        /// <summary>
        /// Used only when <see cref="HapticFeedbackOption"/> is set to a preset
        /// </summary>
        public byte PresetPattern { get; set; }

        /// <summary>
        /// The layout is strength, then Time10ms as two bytes in the platform's byte order, then
        /// the option byte. After that come two period bytes or one preset byte, so the total is 6
        /// or 5 bytes.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] { StrengthPercentage }
            .Concat(BitConverter.GetBytes(Time10ms))
            .Concat(new[] { (byte) HapticFeedbackOption })
            .Concat(HapticFeedbackOption == HapticFeedbackOption.Constant || HapticFeedbackOption == HapticFeedbackOption.Custom
                ? new[] { ConfiguredOnPeriod10ms, ConfiguredOffPeriod10ms }
                : new[] { PresetPattern });

        /// <summary>
        /// Strength is capped at 100; Time10ms, the periods and PresetPattern are not checked.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(HapticFeedbackOption), HapticFeedbackOption) && StrengthPercentage <= 100;
    }
}
