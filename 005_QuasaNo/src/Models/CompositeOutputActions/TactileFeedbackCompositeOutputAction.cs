/*
 * Composite output action with one haptic feedback action, stored through SetOutputActionProperty,
 * and reported as the TactileFeedback output type.
 */
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class TactileFeedbackCompositeOutputAction: CompositeOutputAction
    {
        private HapticFeedbackOutputAction _hapticFeedbackOutputAction;

        public HapticFeedbackOutputAction HapticFeedbackOutputAction
        {
            get { return _hapticFeedbackOutputAction; }
            set
            {
                SetOutputActionProperty(ref _hapticFeedbackOutputAction, value);
            }
        }

        public override UserOutputType UserOutputType
        {
            get { return UserOutputType.TactileFeedback; }
        }

        public TactileFeedbackCompositeOutputAction(ActionMapping actionMapping)
            : base(actionMapping) { }

        /// <summary>
        /// The body is empty, so this type never sets Outputs from its haptic action.
        /// </summary>
        protected override void UpdateOutputs()
        { }
    }
}
