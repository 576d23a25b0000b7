/*
 * Wraps a button toggle configuration object so the UI can bind to and edit which mouse button it
 * watches and which state counts as active. Reads go straight to the wrapped configuration. Writes
 * go through the inherited SetProperty helper, which is given the configuration member's name and
 * the name used for change notification.
 */
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class ButtonToggleInputAction : InputAction, IUserInputTypeInputAction, IZMouseButtonInputAction, IToggleInputAction
    {
        private readonly ButtonToggleInputActionType _buttonToggleInputActionType;

        public ButtonToggleInputAction(ButtonToggleInputActionType buttonToggleInputActionType)
        {
            _buttonToggleInputActionType = buttonToggleInputActionType;
        }

        public override InputActionType SpecificInputActionType
        {
            get { return _buttonToggleInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return string.Format("{0}", SelectedMouseButton); }
        }

        public override string ActivationDisplayString
        {
            get
            {
                // For button ids above 8 the activation text is left empty. For the rest it is the
                // key of the first InputButtonStates entry whose value equals ActiveState, and
                // First throws if no entry matches.
                return string.Format("{0}",
                    (int)SelectedMouseButton.Id > 8
                        ? string.Empty
                        : DisplayStringCollections.InputButtonStates.First(kvp => kvp.Value == ActiveState).Key);
            }
        }

        public override string DeactivationDisplayString
        {
            // Takes the key of the first entry whose value differs from ActiveState; unlike the
            // activation text, no button id is excluded here.
            get { return string.Format("{0}", DisplayStringCollections.InputButtonStates.First(kvp => kvp.Value != ActiveState).Key); }
        }

        public ActiveStateOption ActiveState
        {
            get { return _buttonToggleInputActionType.ActiveState; }
            set { SetProperty(_buttonToggleInputActionType, "ActiveState", value, nameof(ActiveState)); }
        }

        public UiConstants.UserInputType InputActionUserInputType
        {
            get { return UiConstants.UserInputType.MouseButton; }
        }

        public ZMouseButton SelectedMouseButton
        {
            get { return _buttonToggleInputActionType.Button; }
            set { SetProperty(_buttonToggleInputActionType, "Button", value, nameof(SelectedMouseButton)); }
        }
    }
}
