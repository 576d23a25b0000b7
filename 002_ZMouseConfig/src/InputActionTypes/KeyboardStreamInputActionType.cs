/*
 * Streams a single boolean while a chosen keyboard key is in use. Its only parameter byte comes
 * from the key's HID page value.
 */
using ZMouseConfig.SubTypes;
using System.Collections.Generic;

namespace ZMouseConfig.InputActionTypes
{
    public class KeyboardStreamInputActionType : InputActionType
    {
        public override DataType DataType => DataType.OneBool;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.KeyboardStream;

        public override IEnumerable<byte> Parameters => new[] { (byte)KeyCode.HidPageValue };
        /// <summary>
        /// Read IsValid before Parameters: a null KeyCode makes Parameters throw when it
        /// dereferences the key.
        /// </summary>
        public override bool IsValid => KeyCode != null;

        public override InputActionType Clone()
        {
            return new KeyboardStreamInputActionType
            {
                KeyCode = KeyCode
            };
        }

        public KeyCode KeyCode { get; set; } = KeyCode.A;
    }
}
