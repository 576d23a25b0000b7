/*
 * Maps a trigger to a joystick button, sent as two bytes: ButtonId, then the toggle option flags.
 */
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class JoystickButtonOutputActionItem : OutputActionItemWithToggleOption
    {
        public override OutputActionTypeId TypeId => OutputActionTypeId.JoystickButton;

        public byte ButtonId { get; set; }

        public override IEnumerable<byte> Parameters => new[]
        {
            ButtonId,
            (byte)ToggleOptionFlags
        };

        /// <summary>
        /// ButtonId must not exceed JoyStickButtonMax, and the base class's toggle checks must also
        /// pass.
        /// </summary>
        public override bool IsValid => ButtonId <= Constants.JoyStickButtonMax && base.IsValid;
    }
}
