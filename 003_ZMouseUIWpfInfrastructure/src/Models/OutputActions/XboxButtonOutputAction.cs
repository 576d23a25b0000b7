using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;
using ZMouseConfig.Items;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    /// <summary>
    /// Wraps an Xbox button output item; the display text is the raw button number.
    /// </summary>
    public class XboxButtonOutputAction : OutputAction
    {
        public readonly XboxButtonOutputActionItem XboxButtonOutputActionItem;

        public override OutputActionItem SpecificOutputActionItem
        {
            get { return this.XboxButtonOutputActionItem; }
        }

        public override string OutputDisplayString
        {
            get { return this.ButtonId.ToString(); }
        }

        public byte ButtonId
        {
            get { return this.XboxButtonOutputActionItem.ButtonId; }
            set { this.SetProperty(this.XboxButtonOutputActionItem, nameof(this.XboxButtonOutputActionItem.ButtonId), value, nameof(this.ButtonId)); }
        }
        
        public XboxButtonOutputAction(XboxButtonOutputActionItem xboxButtonOutputActionItem)
        {
            this.XboxButtonOutputActionItem = xboxButtonOutputActionItem;

            // This is to ensure the combobox does not default to the Empty OutputActionTypeId
            // The text displayed then in the description area will be helpful to users
            this.DesiredOutputActionTypeId = OutputActionTypeId.XboxButtonOutput;
        }
    }
}
