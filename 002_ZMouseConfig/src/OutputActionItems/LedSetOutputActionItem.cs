/*
 * Wraps an LED configuration as a trigger action whose parameter bytes are whatever the held
 * LedConfigurationParameters object produces.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class LedSetOutputActionItem : OutputActionItem
    {
        

        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.LedSet;

        public override IEnumerable<byte> Parameters => LedConfigurationParameters.GetBytes();

        public LedConfigurationParameters LedConfigurationParameters { get; set; } = new LedConfigurationParameters();
        
        /// <summary>
        /// Valid only for a defined LedConfigMode and a brightness of 100 or less, so a brightness
        /// of 101 is rejected.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(LedConfigMode), LedConfigurationParameters.Mode) && LedConfigurationParameters.Brightness <= 100;

    }
}
