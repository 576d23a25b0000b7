/*
 * Models the ForceRegionToggle input action: a trigger that fires when a button's force crosses a
 * percentage region in the given EntryDirection, with an ActiveState. It defaults to the Left
 * button and to WhenInput, and Clone copies each scalar and the region's four bounds into the new
 * instance's own Region.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class ForceRegionToggleInputActionType : InputActionType
    {
        public override DataType DataType => DataType.Trigger;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ForceRegionToggle;

        public InputActionEnums.ActiveStateOption ActiveState { get; set; } = InputActionEnums.ActiveStateOption.WhenInput;

        public ZMouseButton Button { get; set; } = ZMouseButton.Left;

        /// <summary>
        /// Entry 50.0%–100.0% and exit 40.0%–100.0%, in tenths of a percent; the exit band starts
        /// lower than in ForceRegionStreamInputActionType.
        /// </summary>
        public PercentageRegion Region { get; } = new PercentageRegion
        {
            EntryStartPercentageTenths = 500,
            EntryEndPercentageTenths = 1000,
            ExitStartPercentageTenths = 400,
            ExitEndPercentageTenths = 1000
        };

        public InputActionEnums.EntryDirection Direction { get; set; }

        /// <summary>
        /// Same layout as the stream variant, with ActiveState appended after Direction.
        /// </summary>
        public override IEnumerable<byte> Parameters =>
            new[] {(byte) Button.Id}.Concat(Region.GetBytes()).Concat(new[] {(byte) Direction, (byte) ActiveState});

        /// <summary>
        /// Both enums must hold defined values, Button must be non-null and valid, and the region
        /// must be valid.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.ActiveStateOption), ActiveState) &&
                                        Enum.IsDefined(typeof(InputActionEnums.EntryDirection), Direction) && (Button != null) && Button.IsValid && Region.IsValid;

        public override InputActionType Clone()
        {
            return new ForceRegionToggleInputActionType
            {
                ActiveState = ActiveState,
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
