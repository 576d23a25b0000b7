/*
 * Models the ImuAngleRegionStream input action: a boolean driven by an IMU angle on one Axis
 * entering and leaving a degree region, with an EntryDirection. Clone copies Axis, Direction and
 * the four region bounds into the new instance's own get-only Region.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class ImuAngleRegionStreamInputActionType : InputActionType
    {
        public override SubTypes.DataType DataType => SubTypes.DataType.OneBool;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ImuAngleRegionStream;

        public InputActionEnums.AngleAxis Axis { get; set; }

        /// <summary>
        /// Entry and exit both span 0 to 499 tenths, i.e. 0.0° to 49.9°.
        /// </summary>
        public AngleRegion Region { get; } = new AngleRegion
        {
            EntryStartDegreeTenths = 0,
            EntryEndDegreeTenths = (50 * 10) - 1,
            ExitStartDegreeTenths = 0,
            ExitEndDegreeTenths = (50 * 10) - 1
        };

        /// <summary>
        /// With no initializer, Direction starts at the enum's zero value.
        /// </summary>
        public InputActionEnums.EntryDirection Direction { get; set; }

        /// <summary>
        /// The Axis byte, then the region's bytes, then Direction.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] {(byte) Axis}.Concat(Region.GetBytes()).Concat(new[] {(byte) Direction});

        /// <summary>
        /// All three checks must pass; Region.IsValid decides whether the bounds are acceptable.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.AngleAxis), Axis) && Enum.IsDefined(typeof(InputActionEnums.EntryDirection), Direction) &&
                                        Region.IsValid;

        public override InputActionType Clone()
        {
            return new ImuAngleRegionStreamInputActionType
            {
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
