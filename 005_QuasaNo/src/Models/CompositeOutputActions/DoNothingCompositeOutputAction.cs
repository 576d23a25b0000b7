/*
 * Wraps a single do-nothing output action as a composite. The desired type id is read from and
 * written to that inner action, and UpdateOutputs is left empty, so Outputs is not filled here.
 */
using ZMouseConfig;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class DoNothingCompositeOutputAction : CompositeOutputAction
    {
        private DoNothingOutputAction _doNothingOutputAction;

        public DoNothingOutputAction DoNothingOutputAction
        {
            get => _doNothingOutputAction;
            set => SetOutputActionProperty(ref _doNothingOutputAction, value);
        }

        /// <summary>
        /// Both accessors dereference DoNothingOutputAction, so it must be assigned before this
        /// property is read or written.
        /// </summary>
        public override OutputActionTypeId? DesiredOutputActionTypeId { get => DoNothingOutputAction.DesiredOutputActionTypeId; set => DoNothingOutputAction.DesiredOutputActionTypeId = value; }
        public override UiConstants.UserOutputType UserOutputType { get; }

        public DoNothingCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping)
        {
        }

        protected override void UpdateOutputs()
        {
        }
    }
}
