/*
 * Composite output action that groups four choices: alternate, go-to, stop looping and wait. Each
 * property setter stores its action through SetOutputActionProperty. The go-to setter also moves a
 * weak listener for the action's Index changes to the new instance and flags the owning
 * ActionMapping to raise its go-to-changed event. IsValid adds one check to the base rule, and
 * only while the go-to action is selected: its Index plus one must appear in its Indexes list.
 * UpdateOutputs builds the labelled list of the four actions in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class RepeatWaitStopCompositeOutputAction : CompositeOutputAction
    {
        private AlternateOutputActionsOutputAction _alternateOutputActionsOutputAction;
        private GoToOutputActionOutputAction _goToOutputActionOutputAction;
        private StopLoopingOutputAction _stopLoopingOutputAction;
        private WaitOutputAction _waitOutputAction;

        public AlternateOutputActionsOutputAction AlternateOutputActionsOutputAction
        {
            get { return _alternateOutputActionsOutputAction; }
            set
            {
                SetOutputActionProperty(ref _alternateOutputActionsOutputAction, value);
            }
        }

        public GoToOutputActionOutputAction GoToOutputActionOutputAction
        {
            get { return _goToOutputActionOutputAction; }
            set
            {
                // The listener is detached from the old instance before the swap, so an Index
                // change on a replaced action no longer raises the mapping's event.
                if (_goToOutputActionOutputAction != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_goToOutputActionOutputAction, OnGoToOutputActionIndexChanged, "Index");
                }

                SetOutputActionProperty(ref _goToOutputActionOutputAction, value);

                if (_goToOutputActionOutputAction != null)
                {
                    // PropertyChangedEventManager subscribes through a weak reference, so the
                    // go-to action does not keep this composite alive; only Index changes are
                    // routed to the handler.
                    PropertyChangedEventManager.AddHandler(_goToOutputActionOutputAction, OnGoToOutputActionIndexChanged, "Index");
                }

                // The flag is set on every assignment, including null, and the raising itself is
                // left to ActionMapping.
                ActionMapping.ShouldRaiseGoToOutputActionOutputActionChangedEvent = true;
            }
        }
        public StopLoopingOutputAction StopLoopingOutputAction
        {
            get { return _stopLoopingOutputAction; }
            set
            {
                SetOutputActionProperty(ref _stopLoopingOutputAction, value);
            }
        }
        public WaitOutputAction WaitOutputAction
        {
            get { return _waitOutputAction; }
            set
            {
                SetOutputActionProperty(ref _waitOutputAction, value);
            }
        }

        public override UserOutputType UserOutputType
        {
            get { return UserOutputType.RepeatWaitStop; }
        }

        public override bool IsValid
        {
            get
            {
                // The go-to check applies only while it is the selected action. For example, Index
                // 2 is valid only if Indexes contains byte 3.
                return base.IsValid && 
                    (SelectedOutputAction != GoToOutputActionOutputAction || GoToOutputActionOutputAction.Indexes.Contains(Convert.ToByte(GoToOutputActionOutputAction.Index + 1)));
            }
        }

        public RepeatWaitStopCompositeOutputAction(ActionMapping actionMapping)
            : base(actionMapping) { }

        private void OnGoToOutputActionIndexChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // A change of Index is raised at once through the mapping, unlike setter and selection
            // changes, which only set the flag.
            ActionMapping.RaiseGoToOutputActionOutputActionChangedEvent();
        }

        protected override void UpdateOutputs()
        {
            // A new list replaces the old one on each call, in the order alternate, go-to, stop
            // looping and wait, each paired with its display label.
            Outputs = new List<KeyValuePair<string, OutputAction>>
            {
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionAlternateOutputActionsLabel, AlternateOutputActionsOutputAction),
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionGoToOutputActionLabel, GoToOutputActionOutputAction),
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionStopLoopingLabel, StopLoopingOutputAction),
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionWaitLabel, WaitOutputAction),
            };
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Selecting the go-to action sets the same flag as assigning it, so the mapping reacts
            // to that choice too; the base notification goes out first.
            if (propertyName == "SelectedOutputAction")
            {
                if (SelectedOutputAction == GoToOutputActionOutputAction)
                {
                    ActionMapping.ShouldRaiseGoToOutputActionOutputActionChangedEvent = true;
                }
            }
        }
    }
}
