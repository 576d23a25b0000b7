using System;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    /// <summary>
    /// Wraps a wait output item and exposes the wait time in milliseconds.
    /// </summary>
    public class WaitOutputAction : OutputAction
    {
        public readonly WaitOutputActionItem WaitOutputActionItem;

        public override OutputActionItem SpecificOutputActionItem
        {
            get { return this.WaitOutputActionItem; }
        }

        public override string OutputDisplayString
        {
            // Integer division gives whole seconds, with the rest dropped; 1500 ms shows as 1.
            get { return String.Format(DisplayStrings.OutputActionTypeIdWait, this.TimeToWaitms / 1000); }
        }

        public uint TimeToWaitms
        {
            get { return this.WaitOutputActionItem.TimeToWaitms; }
            set { this.SetProperty(this.WaitOutputActionItem, nameof(this.WaitOutputActionItem.TimeToWaitms), value, nameof(this.TimeToWaitms)); }
        }

        public WaitOutputAction(WaitOutputActionItem waitOutputActionItem)
        {
            this.WaitOutputActionItem = waitOutputActionItem;

            // This is to ensure the combobox does not default to the Empty OutputActionTypeId
            // The text displayed then in the description area will be helpful to users
            this.DesiredOutputActionTypeId = OutputActionTypeId.WaitOutput;
        }
    }
}
