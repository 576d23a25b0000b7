/*
 * One-shot version of the surface region stream. It uses the same axis, AbsoluteMax, region and
 * direction, and sends one more byte, ActiveState, at the end of its parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class SurfaceAbsoluteRegionToggleInputActionType : InputActionType
    {
        public override DataType DataType => DataType.Trigger;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.SurfaceAbsoluteRegionToggle;

        public ushort AbsoluteMax { get; set; }

        public InputActionEnums.ActiveStateOption ActiveState { get; set; }

        public InputActionEnums.SurfaceAxis Axis { get; set; }

        public InputActionEnums.EntryDirection Direction { get; set; }

        public override IEnumerable<byte> Parameters =>
            new[] { (byte)Axis }
                .Concat(BitConverter.GetBytes(AbsoluteMax))
                .Concat(Region.GetBytes())
                .Concat(new[] { (byte)Direction, (byte)ActiveState });

        /// <summary>
        /// All three enum settings must be defined values and the region must pass its own check.
        /// AbsoluteMax and the zero-valued enum defaults are only as valid as those checks allow.
        /// </summary>
        public override bool IsValid =>
            Enum.IsDefined(typeof(InputActionEnums.ActiveStateOption), ActiveState)
            && Enum.IsDefined(typeof(InputActionEnums.EntryDirection), Direction)
            && Enum.IsDefined(typeof(InputActionEnums.SurfaceAxis), Axis)
            && Region.IsValid;

        /// <summary>
        /// The four region bounds are copied into the new object's own get-only Region, so editing
        /// the copy does not affect the original.
        /// </summary>
        public override InputActionType Clone()
        {
            return new SurfaceAbsoluteRegionToggleInputActionType
            {
                AbsoluteMax = AbsoluteMax,
                ActiveState = ActiveState,
                Axis = Axis,
                Direction = Direction,
                Region =
                {
                    EntryStartPercentageTenths = Region.EntryStartPercentageTenths,
                    EntryEndPercentageTenths = Region.EntryEndPercentageTenths,
                    ExitStartPercentageTenths = Region.ExitStartPercentageTenths,
                    ExitEndPercentageTenths = Region.ExitEndPercentageTenths
                }
            };
        }

        /// <summary>
        /// Same defaults as the stream variant, in tenths of a percent: entry 500–1000 and exit
        /// 480–1000.
        /// </summary>
        public PercentageRegion Region { get; } = new PercentageRegion
        {
            EntryStartPercentageTenths = 500,
            EntryEndPercentageTenths = 1000,
            ExitStartPercentageTenths = 480,
            ExitEndPercentageTenths = 1000
        };
    }
}
