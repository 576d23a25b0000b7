/*
 * Maps an absolute position on one surface axis onto one or two percentage ranges. The Mirrored
 * flag lives in a private RangeOptions object, and Parameters packs it together with the range
 * count into a single byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class SurfaceAbsoluteRangeInputActionType : InputActionType
    {
        public override DataType DataType => DataType.OneRangeAndRangeInstance;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.SurfaceAbsoluteRange;

        public ushort AbsoluteMax { get; set; }

        public InputActionEnums.SurfaceAxis Axis { get; set; }

        /// <summary>
        /// Reads and writes the private RangeOptions, so this flag is the same state that
        /// Parameters encodes.
        /// </summary>
        public bool Mirrored
        {
            get => RangeOptions.Mirrored;
            set => RangeOptions.Mirrored = value;
        }

        /// <summary>
        /// Axis byte, AbsoluteMax as two host-order bytes, one RangeOptions byte carrying the range
        /// count, then each range's bytes in list order. The count byte is fixed when the property
        /// is read, but the range bytes are produced only when the sequence is enumerated.
        /// </summary>
        public override IEnumerable<byte> Parameters =>
            new[] { (byte)Axis }
                .Concat(BitConverter.GetBytes(AbsoluteMax))
                .Concat(new[] { RangeOptions.GetByteValue((byte)Ranges.Count) })
                .Concat(
                    Ranges.SelectMany(r => r.GetBytes())
                );

        /// <summary>
        /// Requires one or two valid ranges, the same cap as Constants.InputRangesMax. Mirrored
        /// allows exactly one range, so an empty list or a mirrored pair fails.
        /// </summary>
        public override bool IsValid =>
            Enum.IsDefined(typeof(InputActionEnums.SurfaceAxis), Axis)
            && Ranges.All(r => r.IsValid)
            && Ranges.Count <= Constants.InputRangesMax
            && ((RangeOptions.Mirrored && Ranges.Count == 1) || (!RangeOptions.Mirrored && Ranges.Count >= 1));

        public override InputActionType Clone()
        {
            var c = new SurfaceAbsoluteRangeInputActionType
            {
                AbsoluteMax = AbsoluteMax,
                Axis = Axis,
                RangeOptions = { Mirrored = RangeOptions.Mirrored }
            };

            // Ranges and RangeOptions are get-only, so the copy is filled in place. Each range
            // becomes a new PercentageRange with the same start and end, which keeps the two lists
            // independent.
            c.Ranges.Clear();
            c.Ranges.AddRange(Ranges.Select(r => new PercentageRange
            {
                StartPercentageTenths = r.StartPercentageTenths,
                EndPercentageTenths = r.EndPercentageTenths
            }).ToList());

            return c;
        }

        public List<PercentageRange> Ranges { get; } = new List<PercentageRange>();
        private RangeOptions RangeOptions { get; } = new RangeOptions();
    }
}
