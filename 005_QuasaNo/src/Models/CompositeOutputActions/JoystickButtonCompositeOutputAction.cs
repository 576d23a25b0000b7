/*
 * Wraps a single JoystickButtonOutputAction as its own composite group. CreateComposite stores the
 * incoming action in the slot and selects the same action. UpdateOutputs does nothing, so
 * assigning the slot leaves Outputs as it was.
 */
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models.CompositeOutputActions {
    public class JoystickButtonCompositeOutputAction:CompositeOutputAction {
        private JoystickButtonOutputAction _joystickButtonOutputAction;

        public JoystickButtonOutputAction JoystickButtonOutputAction {
            get { return _joystickButtonOutputAction; }
            set { SetOutputActionProperty(ref _joystickButtonOutputAction,value); }
        }

        public override UserOutputType UserOutputType { get; }

        public JoystickButtonCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping){
        }

        protected override void UpdateOutputs() {
        }
    }
}
