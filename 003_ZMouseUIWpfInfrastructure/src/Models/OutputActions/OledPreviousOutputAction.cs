/*
 * Represents an OLED "previous" output item, which has no editable values. The constructor only
 * stores the item and sets the type id to OledPrevious, and the label is a fixed localized string.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class OledPreviousOutputAction : OutputAction
    {
        public readonly OledPreviousOutputActionItem OledPreviousOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => OledPreviousOutputActionItem;

        public override string OutputDisplayString => Resources.DisplayStrings.OledPrevious;


        public OledPreviousOutputAction(OledPreviousOutputActionItem oledPreviousOutputActionItem)
        {
            OledPreviousOutputActionItem = oledPreviousOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.OledPrevious;
        }
    }
}
