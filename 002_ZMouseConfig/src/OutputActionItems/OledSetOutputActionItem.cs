/*
 * Wraps an OLED display configuration as a trigger action whose bytes come from the held
 * OledConfigurationParameters object.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class OledSetOutputActionItem : OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.OledSet;

        public override IEnumerable<byte> Parameters => OledConfigurationParameters.GetBytes();

        public OledConfigurationParameters OledConfigurationParameters { get; set; } = new OledConfigurationParameters();

        /// <summary>
        /// Mode must be a defined OledConfigMode; the 255-character message limit applies only in
        /// Static mode, and Message is not read at all in other modes.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(OledConfigMode), OledConfigurationParameters.Mode) && (OledConfigurationParameters.Mode != OledConfigMode.Static || OledConfigurationParameters.Message.Length <= 255);

    }
}
