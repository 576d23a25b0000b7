/*
 * Wraps an Xbox D-pad output item so the UI can edit its direction, its UsesData flag and its
 * button state. All three values live on the wrapped item, which also serves as
 * SpecificOutputActionItem. The display text shows only the direction, although the base class
 * refreshes it after any of the three properties changes.
 */
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.Items;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class XboxDpadBoolOutputAction : OutputAction
    {
        public readonly XboxDpadBoolOutputActionItem XboxDpadBoolOutputActionItem;

        public override OutputActionItem SpecificOutputActionItem
        {
            get { return this.XboxDpadBoolOutputActionItem; }
        }

        public override string OutputDisplayString
        {
            get
            {
                // Shows only the direction's ToString text; changes to UsesData or ButtonState
                // leave this text the same.
                return this.Direction.ToString();
            }
        }

        public HatDirection Direction
        {
            get { return this.XboxDpadBoolOutputActionItem.Direction; }
            // The value goes to SetProperty together with the item and the item's member name. The
            // getter reads that same member back, so the item is the only place the direction is
            // stored.
            set { this.SetProperty(this.XboxDpadBoolOutputActionItem, nameof(this.XboxDpadBoolOutputActionItem.Direction), value, nameof(this.Direction)); }
        }

        public bool UsesData
        {
            get { return this.XboxDpadBoolOutputActionItem.UsesData; }
            // Kept on the item next to the direction and button state; nothing in this class reads
            // the flag.
            set { this.SetProperty(this.XboxDpadBoolOutputActionItem, nameof(this.XboxDpadBoolOutputActionItem.UsesData), value, nameof(this.UsesData)); }
        }

        public ButtonState ButtonState
        {
            get { return this.XboxDpadBoolOutputActionItem.ButtonState; }
            // The property name matches the item member name, so the item member and this property
            // share the same name string.
            set { this.SetProperty(this.XboxDpadBoolOutputActionItem, nameof(this.XboxDpadBoolOutputActionItem.ButtonState), value, nameof(this.ButtonState)); }
        }
        
        /// <summary>
        /// Sets DesiredOutputActionTypeId here so the type selector starts on the Xbox D-pad entry
        /// instead of the empty type.
        /// </summary>
        public XboxDpadBoolOutputAction(XboxDpadBoolOutputActionItem xboxDpadBoolOutputActionItem)
        {
            this.XboxDpadBoolOutputActionItem = xboxDpadBoolOutputActionItem;

            // This is to ensure the combobox does not default to the Empty OutputActionTypeId
            // The text displayed then in the description area will be helpful to users
            this.DesiredOutputActionTypeId = OutputActionTypeId.XboxDpadBoolOutput;
        }
    }
}
