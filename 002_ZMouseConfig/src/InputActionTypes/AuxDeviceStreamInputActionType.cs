/*
 * Models the AuxControlStream input action with a single boolean data type; its only setting is a
 * 16-bit Code, and Clone copies it into a new instance.
 */
using System;
using System.Collections.Generic;

namespace ZMouseConfig.InputActionTypes
{
    public class AuxDeviceStreamInputActionType : InputActionType
    {
        public override SubTypes.DataType DataType => SubTypes.DataType.OneBool;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.AuxControlStream;

        public ushort Code { get; set; }

        /// <summary>
        /// Two bytes from BitConverter, in the platform's byte order.
        /// </summary>
        public override IEnumerable<byte> Parameters => BitConverter.GetBytes(Code);

        public override InputActionType Clone()
        {
            return new AuxDeviceStreamInputActionType
            {
                Code = Code
            };
        }
    }
}
