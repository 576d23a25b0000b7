/*
 * Adapts a keyboard-toggle config object for the UI, exposing a key code and the state that counts
 * as active. The activation and deactivation texts are looked up by ActiveState in the shared
 * InputButtonStates collection. Reads and writes go straight to the wrapped config object.
 */
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.SubTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class KeyboardToggleInputAction : InputAction, IToggleInputAction
    {
        private readonly KeyboardToggleInputActionType _keyboardToggleInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _keyboardToggleInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return $"{KeyCode}"; }
        }

        public override string ActivationDisplayString
        {
            get
            {
                // This returns the label of the first entry whose value equals ActiveState. First
                // throws InvalidOperationException if no entry matches.
                return $"{DisplayStringCollections.InputButtonStates.First(kvp => kvp.Value == ActiveState).Key}";
            }
        }

        public KeyCode KeyCode
        {
            get { return _keyboardToggleInputActionType.KeyCode; }
            set
            {
                SetProperty(_keyboardToggleInputActionType, nameof(KeyboardToggleInputActionType.KeyCode), value, nameof(KeyCode));
            }
        }

        public ActiveStateOption ActiveState
        {
            get { return _keyboardToggleInputActionType.ActiveState; }
            set
            {
                SetProperty(_keyboardToggleInputActionType, nameof(KeyboardToggleInputActionType.ActiveState), value, nameof(ActiveState));
            }
        }

        public KeyboardToggleInputAction(KeyboardToggleInputActionType keyboardToggleInputActionType)
        {
            _keyboardToggleInputActionType = keyboardToggleInputActionType;
        }

        public override string DeactivationDisplayString
        {
            get
            {
                // This returns the label of the first entry whose value differs from ActiveState,
                // which names the opposite state. If the collection holds more than one such
                // entry, the earliest one wins.
                return $"{DisplayStringCollections.InputButtonStates.First(kvp => kvp.Value != ActiveState).Key}";
            }
        }
    }
}
