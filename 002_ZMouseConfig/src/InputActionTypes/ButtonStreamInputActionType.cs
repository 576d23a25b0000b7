/*
 * Models the ButtonStream input action, a single boolean tied to one mouse button that defaults to
 * Left; the button's Id is the only parameter byte.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZMouseConfig.InputActionTypes
{
    public class ButtonStreamInputActionType : InputActionType
    {
        public override SubTypes.DataType DataType => SubTypes.DataType.OneBool;

        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.ButtonStream;

        public ZMouseButton Button { get; set; } = ZMouseButton.Left;

        public override IEnumerable<byte> Parameters => new[] {(byte) Button.Id};

        /// <summary>
        /// The null test comes first, so Contains never sees null; a button not listed in
        /// AllZMouseButtons fails.
        /// </summary>
        public override bool IsValid => (Button != null) && ZMouseButton.AllZMouseButtons.Contains(Button);

        public override InputActionType Clone()
        {
            return new ButtonStreamInputActionType
            {
                Button = Button
            };
        }
    }
}
