/*
 * Adapts a button-stream config object for binding in the UI, exposing its single button setting.
 * The display string is the button enum's own name. Reads and writes go straight to the wrapped
 * config object, so nothing is cached here.
 */
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class ButtonStreamInputAction : InputAction, IZMouseButtonInputAction
    {
        private readonly ButtonStreamInputActionType _buttonStreamInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _buttonStreamInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return $"{SelectedMouseButton}"; }
        }

        public ButtonStreamInputAction(ButtonStreamInputActionType buttonStreamInputActionType)
        {
            _buttonStreamInputActionType = buttonStreamInputActionType;
        }

        public ZMouseButton SelectedMouseButton
        {
            get { return _buttonStreamInputActionType.Button; }
            set
            {
                // The config property is Button, but the wrapper exposes it as
                // SelectedMouseButton. The two names passed here keep that mapping.
                SetProperty(_buttonStreamInputActionType, nameof(ButtonStreamInputActionType.Button), value, nameof(SelectedMouseButton));
            }
        }
    }
}
