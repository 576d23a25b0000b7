/*
 * Represents a trigger action that selects a lift-off level, sent to the device as a single byte
 * holding the level's enum value.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class LiftOffSelectOutputActionItem : OutputActionItem
    {
        

        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.LiftOffSelect;

        public override IEnumerable<byte> Parameters => new [] { (byte)Level};

        public LiftOffLevel Level { get; set; } = LiftOffLevel.Medium;

        /// <summary>
        /// A cast integer outside the defined LiftOffLevel values makes the action invalid.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(LiftOffLevel), Level);
    }
}
