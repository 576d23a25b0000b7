/*
 * Groups a DPI selection action and a lift-off height action into one composite whose Outputs list
 * pairs each with its display label. Both actions are stored through SetOutputActionProperty.
 * UpdateOutputs rebuilds the list from whatever the two properties hold when it runs.
 */
using System.Collections.Generic;
using ZMouseConfig;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class DpiAndTrackingCompositeOutputAction : CompositeOutputAction
    {
        private DpiSelectOutputAction _dpiSelectOutputAction;
        private LiftOffSelectOutputAction _liftOffSelectOutputAction;

        public DpiSelectOutputAction DpiSelectOutputAction
        {
            get => _dpiSelectOutputAction;
            set => SetOutputActionProperty(ref _dpiSelectOutputAction, value);
        }

        public LiftOffSelectOutputAction LiftOffSelectOutputAction
        {
            get => _liftOffSelectOutputAction;
            set => SetOutputActionProperty(ref _liftOffSelectOutputAction, value);
        }

        public override UiConstants.UserOutputType UserOutputType => UiConstants.UserOutputType.DpiAndTracking;

        public DpiAndTrackingCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping)
        {
        }

        protected override void UpdateOutputs()
        {
            // A new list is built on each call rather than edited in place, with the DPI entry
            // first and the lift-off entry second; an entry's action is null if its property has
            // not been set yet.
            Outputs = new List<KeyValuePair<string, OutputAction>>
            {
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionDpiSelectLabel, DpiSelectOutputAction),
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionLiftOffHeightLabel, LiftOffSelectOutputAction),
            };
        }
    }
}
