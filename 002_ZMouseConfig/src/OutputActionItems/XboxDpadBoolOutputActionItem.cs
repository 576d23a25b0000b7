/*
 * Maps a d-pad direction to two bytes: the HatDirection value and the inherited toggle flags.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class XboxDpadBoolOutputActionItem : OutputActionItemWithToggleOption
    {
        

        public override OutputActionTypeId TypeId => OutputActionTypeId.XboxDpadBool;

        public HatDirection Direction { get; set; }

        public override IEnumerable<byte> Parameters => new [] { (byte) Direction, (byte) ToggleOptionFlags};

        /// <summary>
        /// An undefined direction value fails before the flag check runs.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(HatDirection), Direction) && base.IsValid;
    }
}
