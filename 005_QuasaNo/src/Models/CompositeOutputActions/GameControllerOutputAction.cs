/*
 * Acts as a plain output action that forwards to whichever inner action is held in
 * SelectedOutputAction, and exposes a gamepad D-pad action and a joystick hat action as the
 * candidates for it.
 */
using ZMouseConfig.Items;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class GameControllerOutputAction : OutputAction, IUserOutputType
    {
        private OutputAction _selectedOutputAction;

        public GamepadDpadBoolOutputAction GamepadDpadBoolOutputAction { get; set; }
        public JoystickHatBoolOutputAction JoystickHatBoolOutputAction { get; set; }
        public OutputAction SelectedOutputAction { get => _selectedOutputAction; set => SetProperty(ref _selectedOutputAction, value); }

        /// <summary>
        /// Both overrides read through SelectedOutputAction, so it must be set before either is
        /// read.
        /// </summary>
        public override OutputActionItem SpecificOutputActionItem => SelectedOutputAction.SpecificOutputActionItem;
        public override string OutputDisplayString => SelectedOutputAction.OutputDisplayString;
        public UiConstants.UserOutputType UserOutputType => UiConstants.UserOutputType.GameController;
    }
}
