/*
 * Wraps an Xbox stick output item so the UI can edit which stick axis it drives and its list of
 * percentage ranges. Both values are read from and written to the wrapped item, which the base
 * class uses to check validity. The display text is built from the ranges.
 */
using System.Collections.Generic;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.Items;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class XboxStickOutputAction : OutputAction
    {
        public readonly XboxStickOutputActionItem XboxStickOutputActionItem;

        public override OutputActionItem SpecificOutputActionItem
        {
            get { return this.XboxStickOutputActionItem; }
        }

        public override string OutputDisplayString
        {
            // Uses the Ranges list's own ToString result as the display text.
            get { return this.Ranges.ToString(); }
        }

        public GamepadStickAxis Axis
        {
            get { return this.XboxStickOutputActionItem.Axis; }
            // Stores a GamepadStickAxis value, so the Xbox stick reuses the gamepad axis enum.
            set { this.SetProperty(this.XboxStickOutputActionItem, nameof(this.XboxStickOutputActionItem.Axis), value, nameof(this.Axis)); }
        }

        public List<PercentageRange> Ranges
        {
            // The item exposes Ranges as a more general type; this cast requires the stored object
            // to really be a List of PercentageRange and throws InvalidCastException if it is not.
            get { return (List<PercentageRange>)this.XboxStickOutputActionItem.Ranges; }
            // Replaces the whole list on the item. Editing elements of the list returned by the
            // getter changes the item's list directly.
            set { this.SetProperty(this.XboxStickOutputActionItem, nameof(this.XboxStickOutputActionItem.Ranges), value, nameof(this.Ranges)); }
        }

        public XboxStickOutputAction(XboxStickOutputActionItem xboxStickOutputActionItem)
        {
            this.XboxStickOutputActionItem = xboxStickOutputActionItem;

            // This is to ensure the combobox does not default to the Empty OutputActionTypeId
            // The text displayed then in the description area will be helpful to users
            this.DesiredOutputActionTypeId = OutputActionTypeId.XboxStickOutput;
        }
    }
}
