/*
 * Fires once when the system event named by Code occurs.
 */
using System;
using ZMouseConfig.SubTypes;
using System.Collections.Generic;

namespace ZMouseConfig.InputActionTypes
{
    public class SystemEventInputActionType : InputActionType
    {
        public override DataType DataType => DataType.Trigger;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.SystemEvent;

        public InputActionEnums.SystemEventCode Code { get; set; }

        /// <summary>
        /// Code is cast to a 16-bit value and sent as two bytes in host order, so codes above 255
        /// keep their high byte.
        /// </summary>
        public override IEnumerable<byte> Parameters => BitConverter.GetBytes((ushort)Code);
        /// <summary>
        /// Rejects any Code that is not a defined member of SystemEventCode.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.SystemEventCode), Code);

        public override InputActionType Clone()
        {
            return new SystemEventInputActionType
            {
                Code = Code
            };
        }
    }
}
