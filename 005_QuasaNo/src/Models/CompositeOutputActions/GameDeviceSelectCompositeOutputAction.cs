/*
 * Wraps a single GameDeviceSelectOutputAction in the composite model. CreateComposite stores the
 * incoming action in the slot and also selects it. UpdateOutputs is empty, so assigning the slot
 * leaves Outputs untouched.
 */
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models.CompositeOutputActions {
    public class GameDeviceSelectCompositeOutputAction :CompositeOutputAction {
        private GameDeviceSelectOutputAction _gameDeviceSelectOutputAction;

        public GameDeviceSelectOutputAction GameDeviceSelectOutputAction {
            get { return  _gameDeviceSelectOutputAction ; }
            set { SetOutputActionProperty(ref _gameDeviceSelectOutputAction, value); }
        }

        public override UserOutputType UserOutputType { get; }

        public GameDeviceSelectCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping) {
        }

        protected override void UpdateOutputs() {
        }
    }
}
