/*
 * Models the AuxControlToggle input action, a trigger configured by a 16-bit Code and an
 * ActiveState; Clone copies both fields into a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class AuxDeviceToggleInputActionType : InputActionType
    {
        public override DataType DataType => DataType.Trigger;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.AuxControlToggle;

        public InputActionEnums.ActiveStateOption ActiveState { get; set; }

        public ushort Code { get; set; }

        /// <summary>
        /// Three bytes: the two Code bytes from BitConverter in platform byte order, then
        /// ActiveState cast to a byte.
        /// </summary>
        public override IEnumerable<byte> Parameters => BitConverter.GetBytes(Code).Concat(new[] {(byte) ActiveState});

        /// <summary>
        /// Only ActiveState is checked; any Code value passes.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.ActiveStateOption), ActiveState);

        public override InputActionType Clone()
        {
            return new AuxDeviceToggleInputActionType
            {
                ActiveState = ActiveState,
                Code = Code
            };
        }
    }
}
