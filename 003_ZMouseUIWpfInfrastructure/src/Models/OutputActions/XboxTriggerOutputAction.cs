/*
 * Wraps an Xbox trigger output item so the UI can edit its mirrored flag and its list of
 * percentage ranges. Both values live on the wrapped item, which also serves as
 * SpecificOutputActionItem for the base class's validity check. The display text comes from the
 * ranges alone.
 */
using System.Collections.Generic;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class XboxTriggerOutputAction : OutputAction
    {
        public readonly XboxTriggerOutputActionItem XboxTriggerOutputActionItem;

        public override OutputActionItem SpecificOutputActionItem
        {
            get { return this.XboxTriggerOutputActionItem; }
        }

        public override string OutputDisplayString
        {
            // Uses the Ranges list's own ToString result, so changing Mirrored leaves this text
            // the same.
            get { return this.Ranges.ToString(); }
        }

        public bool Mirrored
        {
            // Reads the item field without the this prefix; it is the same readonly field the
            // other members use.
            get { return XboxTriggerOutputActionItem.Mirrored; }
            set { this.SetProperty(this.XboxTriggerOutputActionItem, nameof(this.XboxTriggerOutputActionItem.Mirrored), value, nameof(this.Mirrored)); }
        }

        public List<PercentageRange> Ranges
        {
            // The cast requires the item to really hold a List of PercentageRange at runtime, or
            // it throws InvalidCastException.
            get { return (List<PercentageRange>)this.XboxTriggerOutputActionItem.Ranges; }
            // The setter replaces the whole list; element edits through the getter's list reach
            // the item directly.
            set { this.SetProperty(this.XboxTriggerOutputActionItem, nameof(this.XboxTriggerOutputActionItem.Ranges), value, nameof(this.Ranges)); }
        }

        /// <summary>
        /// Sets DesiredOutputActionTypeId so the type selector shows the Xbox trigger entry rather
        /// than the empty type.
        /// </summary>
        public XboxTriggerOutputAction(XboxTriggerOutputActionItem xboxTriggerOutputActionItem)
        {
            this.XboxTriggerOutputActionItem = xboxTriggerOutputActionItem;

            // This is to ensure the combobox does not default to the Empty OutputActionTypeId
            // The text displayed then in the description area will be helpful to users
            this.DesiredOutputActionTypeId = OutputActionTypeId.XboxTriggerOutput;
        }
    }
}
