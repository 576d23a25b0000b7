/*
 * Models one joystick stick axis as a left range plus an optional right range in Ranges.
 * Parameters sends the axis byte, a byte built from the range options and the count, and then each
 * range's bytes. LeftRange stores a default range when read on an empty list. RightRange only
 * computes a derived range and does not store it, so Mirrored adds or removes the second entry
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class JoystickStickOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        private RangeOptions RangeOptions { get; } = new RangeOptions();

        private IList<PercentageRange> Ranges { get; } = new List<PercentageRange>();
        public override DataType DataType => DataType.OneRangeAndRangeInstance;
        public override OutputActionTypeId TypeId => OutputActionTypeId.JoystickXorYStick;

        public JoystickStickAxis Axis { get; set; }

        public PercentageRange LeftRange
        {
            get
            {
                // On an empty list, this read stores a default range of 0 to 500 tenths, so a
                // getter call can change Ranges.Count.
                var range = Ranges.FirstOrDefault();
                if (range == null)
                {
                    range = new PercentageRange
                    {
                        StartPercentageTenths = 0,
                        EndPercentageTenths = 500
                    };
                    Ranges.Add(range);
                }

                return range;
            }
            set
            {
                if (Ranges.Any())
                {
                    Ranges[0] = value;
                }
                else
                {
                    // Setting into an empty list appends, so the value becomes index 0.
                    Ranges.Add(value);
                }
            }
        }

        public bool Mirrored
        {
            get => RangeOptions.Mirrored;
            set
            {
                RangeOptions.Mirrored = value;

                if (value)
                {
                    // When a second entry exists, both RightRange reads return it, so it is the
                    // one removed.
                    if (Ranges.Contains(RightRange))
                    {
                        Ranges.Remove(RightRange);
                    }
                }
                else
                {
                    // Only a lone left range gets a derived right range added; an empty list, or
                    // one already holding two ranges, is left as it is.
                    if (Ranges.Count == 1)
                    {
                        Ranges.Add(RightRange);
                    }
                }
            }
        }

        public PercentageRange RightRange
        {
            get
            {
                // Nothing is stored here, so repeated reads without a second entry build new
                // objects each time. The start is the midpoint plus the distance of the left end
                // below it, and the end is the maximum minus the left start.
                return Ranges.Skip(1).FirstOrDefault() ?? new PercentageRange
                {
                    StartPercentageTenths = Convert.ToUInt16(Constants.PercentageRangeMidpoint + (Constants.PercentageRangeMidpoint - LeftRange.EndPercentageTenths)),
                    EndPercentageTenths = Convert.ToUInt16(Constants.PercentageRangeMaximum - LeftRange.StartPercentageTenths)
                };
            }
            set
            {
                if (Ranges.Count > 1)
                {
                    Ranges[1] = value;
                }
                else
                {
                    // Appends when at most one range exists, so on an empty list the value lands
                    // at index 0.
                    Ranges.Add(value);
                }
            }
        }

        public override IEnumerable<byte> Parameters => new[]
            {
                (byte)Axis,
                RangeOptions.GetByteValue((byte)Ranges.Count)
            }
            .Concat(Ranges.SelectMany(r => r.GetBytes()));

        /// <summary>
        /// A mirrored stick needs exactly one range and an unmirrored one at least one, never more
        /// than OutputRangesMax; the axis must be a defined value.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(JoystickStickAxis), Axis)
                                        && Ranges.All(r => r.IsValid)
                                        && Ranges.Count <= Constants.OutputRangesMax
                                        && ((RangeOptions.Mirrored && Ranges.Count == 1)
                                            || (!RangeOptions.Mirrored && Ranges.Count >= 1));
    }
}
