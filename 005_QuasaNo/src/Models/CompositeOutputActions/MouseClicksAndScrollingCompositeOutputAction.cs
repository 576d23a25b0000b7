/*
 * Pairs a mouse button action with a scroll action under their display labels. Each setter stores
 * the field and then rebuilds Outputs immediately, so the list reflects the latest assignment.
 * These setters call neither SetProperty nor SetOutputActionProperty.
 */
using System.Collections.Generic;
using ZMouseConfig;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class MouseClicksAndScrollingCompositeOutputAction : CompositeOutputAction
    {
        private MouseButtonOutputAction _mouseButtonOutputAction;
        private MouseScrollOutputAction _mouseScrollOutputAction;

        public MouseButtonOutputAction MouseButtonOutputAction
        {
            get => _mouseButtonOutputAction;
            set
            {
                _mouseButtonOutputAction = value;
                UpdateOutputs();
            }
        }
        public MouseScrollOutputAction MouseScrollOutputAction
        {
            get => _mouseScrollOutputAction;
            set
            {
                _mouseScrollOutputAction = value;
                UpdateOutputs();
            }
        }

        public override UiConstants.UserOutputType UserOutputType => UiConstants.UserOutputType.MouseClicksAndScrolling;

        public MouseClicksAndScrollingCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping)
        {
        }

        protected override void UpdateOutputs()
        {
            // The click entry comes first and the scroll entry second. While only one property has
            // been assigned, the other entry holds a null action until it is set too.
            Outputs = new List<KeyValuePair<string, OutputAction>>
            {
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionMouseClickLabel, MouseButtonOutputAction),
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionScrollLabel, MouseScrollOutputAction),
            };
        }
    }
}
