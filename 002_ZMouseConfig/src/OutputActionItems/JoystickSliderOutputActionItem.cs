/*
 * Holds the percentage ranges for a joystick slider output. Parameters sends one byte built from
 * the range options and the range count, followed by each range's bytes.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class JoystickSliderOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        private RangeOptions RangeOptions { get; } = new RangeOptions();

        public IList<PercentageRange> Ranges { get; } = new List<PercentageRange>();
        public override DataType DataType => DataType.OneRangeAndRangeInstance;
        public override OutputActionTypeId TypeId => OutputActionTypeId.JoystickXorYSlider;

        public bool Mirrored
        {
            get => RangeOptions.Mirrored;
            set => RangeOptions.Mirrored = value;
        }

        /// <summary>
        /// Returns null while Ranges is empty; reading it never adds a range.
        /// </summary>
        public PercentageRange Range => Ranges.FirstOrDefault();

        public override IEnumerable<byte> Parameters => new[]
            {
                RangeOptions.GetByteValue((byte)Ranges.Count)
            }
            .Concat(Ranges.SelectMany(r => r.GetBytes()));

        /// <summary>
        /// An empty list is always invalid. A mirrored slider allows exactly one range; an
        /// unmirrored one allows one up to OutputRangesMax.
        /// </summary>
        public override bool IsValid => Ranges.All(r => r.IsValid)
                                        && Ranges.Count <= Constants.OutputRangesMax
                                        && ((RangeOptions.Mirrored && Ranges.Count == 1)
                                            || (!RangeOptions.Mirrored && Ranges.Count >= 1));
    }
}
