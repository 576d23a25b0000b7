/*
 * Wraps a click-configure item for the UI. It exposes the item's double-click speed byte as an
 * editable property and also as the display text. The constructor stores the item and sets the
 * desired type id to ClickConfigure.
 */
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class ClickConfigureOutputAction : OutputAction
    {
        public readonly ClickConfigureOutputActionItem ClickConfigureOutputActionItem;
        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => ClickConfigureOutputActionItem;

        public override string OutputDisplayString => DoubleClickSpeed.ToString();

        /// <summary>
        /// Reads and writes DoubleClickSpeed5ms on the item directly. The setter goes through the
        /// base SetProperty with the item and that property's name, so no value is cached here.
        /// </summary>
        public byte DoubleClickSpeed
        {
            get { return ClickConfigureOutputActionItem.DoubleClickSpeed5ms; }
            set { SetProperty(ClickConfigureOutputActionItem, nameof(ClickConfigureOutputActionItem.DoubleClickSpeed5ms), value); }
        }

        public ClickConfigureOutputAction(ClickConfigureOutputActionItem clickConfigureOutputActionItem)
        {
            ClickConfigureOutputActionItem = clickConfigureOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.ClickConfigure;
        }
    }
}
