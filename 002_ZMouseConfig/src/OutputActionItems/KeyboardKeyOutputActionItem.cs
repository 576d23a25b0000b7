/*
 * Maps a trigger to a keyboard key, sent as two bytes: the key's HidPageValue cast to a byte, then
 * the toggle option flags.
 */
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class KeyboardKeyOutputActionItem : OutputActionItemWithToggleOption
    {
        public override OutputActionTypeId TypeId => OutputActionTypeId.KeyboardKey;

        public KeyCode KeyCode { get; set; }

        public override IEnumerable<byte> Parameters => new[]
            {
                (byte)KeyCode.HidPageValue,
                (byte)ToggleOptionFlags
            };

        /// <summary>
        /// Parameters would throw on a null KeyCode; this check rejects a null key.
        /// </summary>
        public override bool IsValid => KeyCode != null && base.IsValid;
    }
}
