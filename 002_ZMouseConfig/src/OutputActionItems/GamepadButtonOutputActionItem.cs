/*
 * Maps a trigger to a gamepad button, sent as two bytes: ButtonId, then the toggle option flags.
 */
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class GamepadButtonOutputActionItem : OutputActionItemWithToggleOption
    {
        public override OutputActionTypeId TypeId => OutputActionTypeId.GamepadButton;

        public byte ButtonId { get; set; }

        public override IEnumerable<byte> Parameters => new[]
        {
            ButtonId,
            (byte)ToggleOptionFlags
        };

        /// <summary>
        /// ButtonId must not exceed GamePadButtonMax, and the base class's toggle checks must also
        /// pass.
        /// </summary>
        public override bool IsValid => ButtonId <= Constants.GamePadButtonMax && base.IsValid;
    }
}
