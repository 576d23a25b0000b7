/*
 * Models the ImuAngleRange input action: an IMU angle on one Axis tested against one or two degree
 * ranges. When Mirrored, only the left range is stored and the right one is derived by reflection.
 * It starts mirrored with one range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class ImuAngleRangeInputActionType : InputActionType
    {
        public override DataType DataType => DataType.OneRangeAndRangeInstance;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ImuAngleRange;

        public InputActionEnums.AngleAxis Axis { get; set; }

        public AngleRange LeftRange => Ranges.FirstOrDefault();

        public bool Mirrored
        {
            get => RangeOptions.Mirrored;
            set
            {
                // Going mirrored drops a stored second range; going unmirrored with one range
                // stores what RightRange derives at that moment. The flag is set last.
                if (value != RangeOptions.Mirrored)
                {
                    if (value && (Ranges.Count == 2))
                    {
                        Ranges.Remove(RightRange);
                    }
                    else if (!value && (Ranges.Count == 1))
                    {
                        Ranges.Add(RightRange);
                    }

                    RangeOptions.Mirrored = value;
                }
            }
        }

        public AngleRange RightRange
        {
            get
            {
                // Returns the stored second range if there is one; otherwise a fresh derived
                // object that is not added to Ranges, so edits to it are lost.
                AngleRange c = Ranges.Skip(1).FirstOrDefault();

                if (c == null)
                {
                    // Reflects LeftRange: with midpoint M and maximum X, the default left range
                    // 1720–1800 gives start 2M − 1800 and end X − 1720; Convert.ToUInt16 throws
                    // OverflowException if a value falls outside 0–65535.
                    c = new AngleRange {StartDegreeTenths = Convert.ToUInt16(Constants.DegreeRangeMidpoint + (Constants.DegreeRangeMidpoint - LeftRange.EndDegreeTenths)), EndDegreeTenths = Convert.ToUInt16(Constants.DegreeRangeMaximum - LeftRange.StartDegreeTenths)};
                }

                return c;
            }
        }

        public override IEnumerable<byte> Parameters => new[] {(byte) Axis}.Concat(new[] {RangeOptions.GetByteValue((byte) Ranges.Count)}).Concat(Ranges.SelectMany(r => r.GetBytes()));

        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.AngleAxis), Axis) &&
                                        Ranges.All(r => r.IsValid) &&
                                        (Ranges.Count <= Constants.InputRangesMax) &&
                                        (RangeOptions.Mirrored
                                             ? Ranges.Count == 1
                                             : Ranges.Count >= 1);

        public override InputActionType Clone()
        {
            // RangeOptions is set directly rather than through the Mirrored setter, so no range is
            // added or removed before the list is replaced.
            ImuAngleRangeInputActionType clone = new ImuAngleRangeInputActionType
            {
                Axis = Axis,
                RangeOptions =
                {
                    Mirrored = RangeOptions.Mirrored
                }
            };

            clone.Ranges.Clear();
            clone.Ranges.AddRange(Ranges.Select(r => new AngleRange
            {
                StartDegreeTenths = r.StartDegreeTenths,
                EndDegreeTenths = r.EndDegreeTenths
            }));

            return clone;
        }

        private RangeOptions RangeOptions { get; } = new RangeOptions()
        {
            Mirrored = true
        };

        private List<AngleRange> Ranges { get; } = new List<AngleRange>()
        {
            new AngleRange
            {
                // The default range runs from 1720 to 1800 tenths, i.e. 172.0° to 180.0°.
                StartDegreeTenths = (90 * 10 * 2) - 80,
                EndDegreeTenths = 90 * 10 * 2
            }
        };
    }
}
