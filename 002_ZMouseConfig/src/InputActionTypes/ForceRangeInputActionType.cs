/*
 * Models the ForceRange input action: a button's force tested against one or more percentage
 * ranges, with a Mirrored flag kept in a private RangeOptions. Range exposes only the first entry,
 * while Parameters and Clone walk the whole private list.
 */
using System.Collections.Generic;
using System.Linq;

using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class ForceRangeInputActionType : InputActionType
    {
        public override DataType DataType => DataType.OneRangeAndRangeInstance;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ForceRange;

        public ZMouseButton Button { get; set; }

        public bool Mirrored
        {
            get => RangeOptions.Mirrored;
            set => RangeOptions.Mirrored = value;
        }

        public PercentageRange Range => Ranges.FirstOrDefault();

        /// <summary>
        /// Layout: the button Id, one byte that RangeOptions builds from the range count, then each
        /// range's bytes in list order.
        /// </summary>
        public override IEnumerable<byte> Parameters =>
            new[] {(byte) Button.Id}.Concat(new[] {RangeOptions.GetByteValue((byte) Ranges.Count)}).Concat(Ranges.SelectMany(r => r.GetBytes()));

        /// <summary>
        /// Mirrored requires exactly one range; otherwise there must be at least one, and never
        /// more than InputRangesMax.
        /// </summary>
        public override bool IsValid => (Button != null) && Button.IsValid && Ranges.All(r => r.IsValid) && (Ranges.Count <= Constants.InputRangesMax) &&
                                        (RangeOptions.Mirrored
                                             ? Ranges.Count == 1
                                             : Ranges.Count >= 1);

        public override InputActionType Clone()
        {
            ForceRangeInputActionType clone = new ForceRangeInputActionType
            {
                Button = Button,
                RangeOptions =
                {
                    Mirrored = RangeOptions.Mirrored
                }
            };

            // The new instance already holds its default range, so it is cleared before the copies
            // are added.
            clone.Ranges.Clear();
            clone.Ranges.AddRange(Ranges.Select(r => new PercentageRange
            {
                StartPercentageTenths = r.StartPercentageTenths,
                EndPercentageTenths = r.EndPercentageTenths
            }).ToList());

            return clone;
        }

        private RangeOptions RangeOptions { get; } = new RangeOptions();

        private List<PercentageRange> Ranges { get; } = new List<PercentageRange>
        {
            new PercentageRange
            {
                // The default range runs from 50 to 1000 tenths, i.e. 5.0% to 100.0%.
                StartPercentageTenths = 50,
                EndPercentageTenths = 1000
            }
        };
    }
}
