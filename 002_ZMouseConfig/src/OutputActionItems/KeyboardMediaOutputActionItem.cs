/*
 * Toggle-capable media-key action: the key's HidPageValue in the host byte order of BitConverter,
 * then the toggle flags as one byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class KeyboardMediaOutputActionItem : OutputActionItemWithToggleOption
    {
        public override OutputActionEnums.OutputActionTypeId TypeId => OutputActionEnums.OutputActionTypeId.KeyboardMedia;
        public MediaKeyCode MediaKeyCode { get; set; }
        public override IEnumerable<byte> Parameters => BitConverter.GetBytes(MediaKeyCode.HidPageValue)
            .Concat(new[] { (byte)ToggleOptionFlags });

        /// <summary>
        /// The null check runs first, so base validation is skipped when no media key is set.
        /// </summary>
        public override bool IsValid => MediaKeyCode != null && base.IsValid;
    }
}
