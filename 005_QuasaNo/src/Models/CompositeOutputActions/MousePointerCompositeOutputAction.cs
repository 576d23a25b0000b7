/*
 * Wraps a single MousePointerOutputAction and reports MousePointerMovement as its user output
 * type. CreateComposite fills the slot and selects the same action. UpdateOutputs is empty, so
 * assigning the slot leaves Outputs untouched.
 */
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models.CompositeOutputActions {
    public class MousePointerCompositeOutputAction:CompositeOutputAction{
        public MousePointerCompositeOutputAction(ActionMapping actionMapping):base(actionMapping) {
            
        }

        private MousePointerOutputAction _mousePointerOutputAction;

        public MousePointerOutputAction   MousePointerOutputAction {
            get {return _mousePointerOutputAction;}
            set { SetOutputActionProperty(ref _mousePointerOutputAction, value); }
        }

        public override UserOutputType UserOutputType { get{return UserOutputType.MousePointerMovement;} }

        protected override void UpdateOutputs() {
        }
    }
}
