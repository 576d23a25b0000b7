/*
 * Represents a trigger action whose parameters start with a fixed count byte of 2, followed by the
 * bytes from the held ProfileJumpId.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class ProfileJumpOutputActionItem : OutputActionItem
    {

        /// <summary>
        /// Written as the first parameter byte, ahead of the ProfileJumpId bytes.
        /// </summary>
        public const byte NumberOfIndexes = 2;
        

        public ProfileJumpId ProfileJumpId { get; set; } = new ProfileJumpId();

        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.ProfileJump;

        public override IEnumerable<byte> Parameters => new [] {NumberOfIndexes}.Concat(ProfileJumpId.GetBytes());
    }
}
