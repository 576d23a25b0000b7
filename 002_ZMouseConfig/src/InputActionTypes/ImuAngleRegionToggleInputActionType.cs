/*
 * Models the ImuAngleRegionToggle input action: a trigger that fires when an IMU angle on one Axis
 * crosses a degree region in the given direction, with an ActiveState that defaults to WhenInput.
 * Clone copies the scalars and the region's bounds into the new instance's own Region.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class ImuAngleRegionToggleInputActionType : InputActionType
    {
        public override DataType DataType => DataType.Trigger;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ImuAngleRegionToggle;

        public InputActionEnums.AngleAxis Axis { get; set; }

        public InputActionEnums.ActiveStateOption ActiveState { get; set; } = InputActionEnums.ActiveStateOption.WhenInput;

        /// <summary>
        /// Entry runs from 0 to 1788 tenths (178.8°) and exit from 0 to 1793 tenths (179.3°), so
        /// the exit band reaches slightly further than the entry band.
        /// </summary>
        public AngleRegion Region { get; } = new AngleRegion
        {
            EntryStartDegreeTenths = 0,
            EntryEndDegreeTenths = (90 * 10 * 2) - 12,
            ExitStartDegreeTenths = 0,
            ExitEndDegreeTenths = (90 * 10 * 2) - 7
        };

        /// <summary>
        /// Unlike the stream variant, Direction starts at Any.
        /// </summary>
        public InputActionEnums.EntryDirection Direction { get; set; } = InputActionEnums.EntryDirection.Any;

        /// <summary>
        /// Axis, then the region's bytes, then Direction, with ActiveState last.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] {(byte) Axis}.Concat(Region.GetBytes()).Concat(new[] {(byte) Direction, (byte) ActiveState});

        /// <summary>
        /// Every enum must hold a defined value and the region must be valid.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.AngleAxis), Axis) &&
                                        Enum.IsDefined(typeof(InputActionEnums.ActiveStateOption), ActiveState) &&
                                        Enum.IsDefined(typeof(InputActionEnums.EntryDirection), Direction) &&
                                        Region.IsValid;

        public override InputActionType Clone()
        {
            return new ImuAngleRegionToggleInputActionType
            {
                ActiveState = ActiveState,
                Axis = Axis,
                Direction = Direction,
                Region =
                {
                    EntryStartDegreeTenths = Region.EntryStartDegreeTenths,
                    EntryEndDegreeTenths = Region.EntryEndDegreeTenths,
                    ExitStartDegreeTenths = Region.ExitStartDegreeTenths,
                    ExitEndDegreeTenths = Region.ExitEndDegreeTenths
                }
            };
        }
    }
}
