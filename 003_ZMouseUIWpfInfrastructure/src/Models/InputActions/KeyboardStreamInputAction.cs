/*
 * Adapts a keyboard-stream config object for binding in the UI, exposing one key code. The display
 * string is the key code's own text. The getter and setter go straight to the wrapped config
 * object.
 */
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.SubTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class KeyboardStreamInputAction : InputAction
    {
        private readonly KeyboardStreamInputActionType _keyboardStreamInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _keyboardStreamInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return $"{KeyCode}"; }
        }

        public KeyCode KeyCode
        {
            get { return _keyboardStreamInputActionType.KeyCode; }
            set
            {
                // The config's KeyCode property is written through the base class. Only the
                // wrapped object holds the value.
                SetProperty(_keyboardStreamInputActionType, nameof(KeyboardStreamInputActionType.KeyCode), value, nameof(KeyCode));
            }
        }

        public KeyboardStreamInputAction(KeyboardStreamInputActionType keyboardStreamInputActionType)
        {
            _keyboardStreamInputActionType = keyboardStreamInputActionType;
        }
    }
}
