/*
 * Models the ButtonToggle input action, a trigger tied to one mouse button (default Left) with an
 * ActiveState that defaults to WhenInput; Clone copies both settings into a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZMouseConfig.InputActionTypes
{
    public class ButtonToggleInputActionType : InputActionType
    {
        public override SubTypes.DataType DataType => SubTypes.DataType.Trigger;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ButtonToggle;

        public InputActionEnums.ActiveStateOption ActiveState { get; set; } = InputActionEnums.ActiveStateOption.WhenInput;

        public ZMouseButton Button { get; set; } = ZMouseButton.Left;

        /// <summary>
        /// Two bytes in fixed order: the button's Id, then ActiveState.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] {(byte) Button.Id, (byte) ActiveState};

        /// <summary>
        /// Valid only when Button is non-null and listed in AllZMouseButtons, and ActiveState is a
        /// defined enum value.
        /// </summary>
        public override bool IsValid => (Button != null) && ZMouseButton.AllZMouseButtons.Contains(Button) &&
                                        Enum.IsDefined(typeof(InputActionEnums.ActiveStateOption), ActiveState);

        public override InputActionType Clone()
        {
            return new ButtonToggleInputActionType
            {
                ActiveState = ActiveState,
                Button = Button
            };
        }
    }
}
