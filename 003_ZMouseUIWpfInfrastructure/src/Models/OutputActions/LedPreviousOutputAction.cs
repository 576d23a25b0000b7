/*
 * Represents an LED "previous" output item, which has no editable values. The constructor only
 * stores the item and sets the type id to LedPrevious, and the label is a fixed localized string.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class LedPreviousOutputAction : OutputAction
    {
        public readonly LedPreviousOutputActionItem LedPreviousOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => LedPreviousOutputActionItem;

        public override string OutputDisplayString => DisplayStrings.LedPrevious;


        public LedPreviousOutputAction(LedPreviousOutputActionItem ledPreviousOutputActionItem)
        {
            LedPreviousOutputActionItem = ledPreviousOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.LedPrevious;
        }
    }
}
