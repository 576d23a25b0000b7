/*
 * One-shot keyboard trigger that sends two parameter bytes: the key's HID page value first, then
 * the ActiveState option.
 */
using System;
using ZMouseConfig.SubTypes;
using System.Collections.Generic;

namespace ZMouseConfig.InputActionTypes
{
    public class KeyboardToggleInputActionType : InputActionType
    {
        public override DataType DataType => DataType.Trigger;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.KeyboardToggle;

        /// <summary>
        /// Starts at the enum's zero value. IsValid rejects any value outside the defined options,
        /// such as a cast from an unknown byte.
        /// </summary>
        public InputActionEnums.ActiveStateOption ActiveState { get; set; }

        public override IEnumerable<byte> Parameters => new[] { (byte)KeyCode.HidPageValue, (byte)ActiveState };
        /// <summary>
        /// Both checks must pass. Validate before reading Parameters, because a null KeyCode makes
        /// it throw.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.ActiveStateOption), ActiveState) && KeyCode != null;

        public override InputActionType Clone()
        {
            return new KeyboardToggleInputActionType
            {
                ActiveState = ActiveState,
                KeyCode = KeyCode
            };
        }

        public KeyCode KeyCode { get; set; } = KeyCode.A;
    }
}
