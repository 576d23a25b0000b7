/*
 * Streams a boolean for a percentage region on one surface axis, with a set entry direction.
 * Parameters sends the axis byte, AbsoluteMax as two host-order bytes, the region's own bytes, and
 * then the direction byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class SurfaceAbsoluteRegionStreamInputActionType : InputActionType
    {
        public override DataType DataType => DataType.OneBool;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.SurfaceAbsoluteRegionStream;
        public ushort AbsoluteMax { get; set; }

        public InputActionEnums.SurfaceAxis Axis { get; set; }

        public InputActionEnums.EntryDirection Direction { get; set; }

        public override IEnumerable<byte> Parameters =>
            new[] { (byte)Axis }
                .Concat(BitConverter.GetBytes(AbsoluteMax))
                .Concat(Region.GetBytes())
                .Concat(new[] { (byte)Direction });

        /// <summary>
        /// Axis and Direction must be defined enum values, and the region must pass its own check.
        /// AbsoluteMax is not checked.
        /// </summary>
        public override bool IsValid =>
            Enum.IsDefined(typeof(InputActionEnums.EntryDirection), Direction)
            && Enum.IsDefined(typeof(InputActionEnums.SurfaceAxis), Axis)
            && Region.IsValid;

        /// <summary>
        /// Region is get-only, so the nested initializer writes the four bounds into the copy's own
        /// region object rather than sharing this one.
        /// </summary>
        public override InputActionType Clone()
        {
            return new SurfaceAbsoluteRegionStreamInputActionType
            {
                AbsoluteMax = AbsoluteMax,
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
        /// Bounds are in tenths of a percent, where 1000 means 100.0%. Entry covers 500–1000 and
        /// exit covers 480–1000, so the exit span starts 20 tenths (2.0 points) below the entry
        /// span.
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
