/*
 * Wraps a lift-off-select item for the UI. It edits the item's Level through SetProperty and
 * labels it as minimum or maximum.
 */
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class LiftOffSelectOutputAction : OutputAction
    {
        public readonly LiftOffSelectOutputActionItem LiftOffSelectOutputActionItem;

        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => LiftOffSelectOutputActionItem;
        /// <summary>
        /// Low shows the minimum label, and any other level shows the maximum label.
        /// </summary>
        public override string OutputDisplayString => string.Format(DisplayStrings.LiftOffLabel,Level == LiftOffLevel.Low ? DisplayStrings.MinLabel : DisplayStrings.MaxLabel);

        public LiftOffLevel Level
        {
            get { return LiftOffSelectOutputActionItem.Level; }
            set { SetProperty(LiftOffSelectOutputActionItem, nameof(LiftOffSelectOutputActionItem.Level), value); }
        }

        public LiftOffSelectOutputAction(LiftOffSelectOutputActionItem liftOffSelectOutputActionItem)
        {
            LiftOffSelectOutputActionItem = liftOffSelectOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.LiftOffSelect;
        }
    }
}
