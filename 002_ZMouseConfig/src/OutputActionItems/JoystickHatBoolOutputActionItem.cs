/*
 * Maps a trigger to one joystick hat direction, sent as two bytes: the direction, then the toggle
 * option flags.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class JoystickHatBoolOutputActionItem : OutputActionItemWithToggleOption
    {
        public override OutputActionTypeId TypeId => OutputActionTypeId.JoystickHatBool;

        public HatDirection Direction { get; set; }

        public override IEnumerable<byte> Parameters => new[]
        {
                (byte) Direction,
                (byte) ToggleOptionFlags
            };

        /// <summary>
        /// A HatDirection cast from an undefined number fails here, and the &amp;&amp; stops the
        /// base checks from running.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(HatDirection), Direction) && base.IsValid;
    }
}
