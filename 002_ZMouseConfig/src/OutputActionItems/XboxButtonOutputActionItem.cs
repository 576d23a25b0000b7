/*
 * Maps a gamepad button to two bytes: the button id and the inherited toggle flags.
 */
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class XboxButtonOutputActionItem : OutputActionItemWithToggleOption
    {

        public override OutputActionTypeId TypeId => OutputActionTypeId.XboxButton;

        public byte ButtonId { get; set; }

        public override IEnumerable<byte> Parameters => new[] {ButtonId, (byte) ToggleOptionFlags};

        /// <summary>
        /// Accepts ids 0 to 15, one fewer than the mouse button action, and then applies the base
        /// flag check.
        /// </summary>
        public override bool IsValid => ButtonId <= 15 && base.IsValid;
    }
}
