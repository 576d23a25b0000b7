/*
 * Configures an OLED action. Parameters sends the Options byte, then Duration10ms as two bytes in
 * the platform's byte order, then whatever OledConfigurationParameters.GetBytes yields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class OledFlashOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.OledConfigure;

        public OledFlashOptions Options { get; set; }

        /// <summary>
        /// Starts as a new instance so that Parameters and IsValid can read it directly. Assigning
        /// null would make both of them throw.
        /// </summary>
        public ZMouseConfig.Types.OledConfigurationParameters OledConfigurationParameters { get; set; } = new ZMouseConfig.Types.OledConfigurationParameters();

        public ushort Duration10ms { get; set; } = 100;

        public override IEnumerable<byte> Parameters => new[] { (byte)Options }
            .Concat(BitConverter.GetBytes(Duration10ms))
            .Concat(OledConfigurationParameters.GetBytes());

        /// <summary>
        /// The message length limit is checked only in mode CustomMessage.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(OledConfigMode), OledConfigurationParameters.Mode)
                                        && (OledConfigurationParameters.Mode != OledConfigMode.CustomMessage || OledConfigurationParameters.Message.Length <= 255);
    }
}
