/*
 * Trigger output action that selects a game device, sent as one byte cast from the GameDevice enum
 * value.
 */
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class GameDeviceSelectOutputActionItem : OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionEnums.OutputActionTypeId TypeId => OutputActionEnums.OutputActionTypeId.GameDeviceSelect;
        public OutputActionEnums.GameDevice GameDevice { get; set; }
        public override IEnumerable<byte> Parameters => new[] { (byte)GameDevice };
        /// <summary>
        /// Enum.IsDefined rejects an integer cast into the enum that matches no named member, so
        /// such a value reports invalid.
        /// </summary>
        public override bool IsValid => System.Enum.IsDefined(typeof(OutputActionEnums.GameDevice), GameDevice);
    }
}
