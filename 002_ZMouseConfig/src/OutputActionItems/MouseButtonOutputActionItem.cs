/*
 * Maps a mouse button to a two-byte parameter: the button id followed by the toggle flags
 * inherited from the base class.
 */
using System.Collections.Generic;

namespace ZMouseConfig.OutputActionItems
{
    public class MouseButtonOutputActionItem : OutputActionItemWithToggleOption
    {
        
        public override OutputActionEnums.OutputActionTypeId TypeId => OutputActionEnums.OutputActionTypeId.MouseButton;

        public byte ButtonId { get; set; }

        public override IEnumerable<byte> Parameters => new[] {ButtonId, (byte) ToggleOptionFlags};

        /// <summary>
        /// Ids 0 to 16 pass, and the base flag check must also hold.
        /// </summary>
        public override  bool IsValid => ButtonId <= Constants.MouseButtonMax && base.IsValid;
    }
}
