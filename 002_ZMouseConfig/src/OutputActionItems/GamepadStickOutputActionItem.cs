/*
 * Models one gamepad stick axis as a left percentage range plus an optional right range, both kept
 * in Ranges. Parameters sends the axis, one byte built from the range options and the range count,
 * and then each range's bytes. LeftRange and RightRange create default ranges when read, so a
 * plain read can make Ranges longer. Mirrored keeps the list in step with its flag: mirrored keeps
 * only the left range, and unmirrored restores a second one. IsValid ties the range count to the
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class GamepadStickOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        private RangeOptions RangeOptions { get; } = new RangeOptions();

        private IList<PercentageRange> Ranges { get; } = new List<PercentageRange>();
        public override DataType DataType => DataType.OneRangeAndRangeInstance;
        public override OutputActionTypeId TypeId => OutputActionTypeId.GamepadStick;

        public GamepadStickAxis Axis { get; set; }

        /// <summary>
        /// Index 0 of Ranges. Reading it while the list is empty creates a range covering 0 to 500
        /// tenths, stores it and returns it.
        /// </summary>
        public PercentageRange LeftRange
        {
            get
            {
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
                // The flag is set before RightRange is read. In the mirrored branch this stops the
                // getter from adding a derived range that would at once be removed.
                RangeOptions.Mirrored = value;

                if (value)
                {
                    // When a second entry exists, both RightRange reads return that entry, so it
                    // is the one removed.
                    if (Ranges.Contains(RightRange))
                    {
                        Ranges.Remove(RightRange);
                    }
                }
                else
                {
                    if (Ranges.Count == 1)
                    {
                        // With only the left range present, this read already appends the derived
                        // range. The Contains check then keeps it from being added a second time.
                        var rightRange = RightRange;
                        if (!Ranges.Contains(rightRange))
                        {
                            Ranges.Add(rightRange);
                        }
                    }
                }
            }
        }

        public PercentageRange RightRange
        {
            get
            {
                // Reading this while not mirrored also adds a derived range when none exists,
                // which raises Ranges.Count. A mirrored stick keeps its single range.
                var range = Ranges.Skip(1).FirstOrDefault();
                if (range == null)
                {
                    range = new PercentageRange
                    {
                        StartPercentageTenths = Convert.ToUInt16(Constants.PercentageRangeMidpoint + (Constants.PercentageRangeMidpoint - LeftRange.EndPercentageTenths)),
                        EndPercentageTenths = Convert.ToUInt16(Constants.PercentageRangeMaximum - LeftRange.StartPercentageTenths)
                    };
                    if (!Mirrored)
                        Ranges.Add(range);
                }

                return range;
            }
            set
            {
                if (Ranges.Count > 1)
                {
                    // With at most one range stored, the value is appended, so on an empty list it
                    // becomes the left range.
                    Ranges[1] = value;
                }
                else
                {
                    Ranges.Add(value);
                }
            }
        }

        /// <summary>
        /// The range count goes into the options byte, so the range bytes that follow match that
        /// count.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[]
            {
                (byte)Axis,
                RangeOptions.GetByteValue((byte)Ranges.Count)
            }
            .Concat(Ranges.SelectMany(r => r.GetBytes()));

        /// <summary>
        /// A mirrored stick needs exactly one range and an unmirrored one at least one, never more
        /// than OutputRangesMax; every range must also be valid.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(GamepadStickAxis), Axis)
                                        && Ranges.All(r => r.IsValid)
                                        && Ranges.Count <= Constants.OutputRangesMax
                                        && ((RangeOptions.Mirrored && Ranges.Count == 1)
                                            || (!RangeOptions.Mirrored && Ranges.Count >= 1));
    }
}
