/*
 * Represents a trigger action that sends two bytes, the profile level and the selection type, as
 * their enum values.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class ProfileSelectOutputActionItem : OutputActionItem
    {
        

        public ProfileSelectLevel Level { get; set; } = ProfileSelectLevel.Invalid;

        public SelectionType SelectionType { get; set; } = SelectionType.Next;

        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.ProfileSelect;

        public override IEnumerable<byte> Parameters => new [] {(byte) Level, (byte) SelectionType };

        /// <summary>
        /// Both values must be defined enum members, and the Random, Set and Invalid selection
        /// types are refused even though they are defined.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(ProfileSelectLevel), Level) 
                                       && Enum.IsDefined(typeof(SelectionType), SelectionType) 
                                       && !(SelectionType == SelectionType.Random || SelectionType == SelectionType.Set || SelectionType == SelectionType.Invalid);
    }
}
