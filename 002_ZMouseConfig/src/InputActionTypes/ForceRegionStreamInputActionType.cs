/*
 * Models the ForceRegionStream input action: a boolean driven by a button's force entering and
 * leaving a percentage region, with an EntryDirection. Region is get-only, so it is edited in
 * place, and Clone fills the new instance's own Region bound by bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class ForceRegionStreamInputActionType : InputActionType
    {
        public override DataType DataType => DataType.OneBool;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ForceRegionStream;

        public ZMouseButton Button { get; set; }

        /// <summary>
        /// Entry band 50.0%–100.0% and exit band 48.0%–100.0%, in tenths of a percent.
        /// </summary>
        public PercentageRegion Region { get; } = new PercentageRegion
        {
            EntryStartPercentageTenths = 500,
            EntryEndPercentageTenths = 1000,
            ExitStartPercentageTenths = 480,
            ExitEndPercentageTenths = 1000
        };

        public InputActionEnums.EntryDirection Direction { get; set; }

        /// <summary>
        /// The button Id, then the region's bytes, then Direction as one byte.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] {(byte) Button.Id}.Concat(Region.GetBytes()).Concat(new[] {(byte) Direction});

        /// <summary>
        /// Because of short-circuit order, Button.IsValid is read only after the null test passes.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.EntryDirection), Direction) && (Button != null) && Button.IsValid && Region.IsValid;

        public override InputActionType Clone()
        {
            return new ForceRegionStreamInputActionType
            {
                Button = Button,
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
    }
}
