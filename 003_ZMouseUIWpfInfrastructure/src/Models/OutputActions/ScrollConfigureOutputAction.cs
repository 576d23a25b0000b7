/*
 * Exposes a scroll configure output item for binding, presenting its signed byte Multiplier, which
 * is read from the item and written back through SetProperty.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class ScrollConfigureOutputAction : OutputAction
    {
        public readonly ScrollConfigureOutputActionItem ScrollConfigureOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => ScrollConfigureOutputActionItem;

        /// <summary>
        /// The label is the raw number, so -3 shows as -3. The sbyte type limits the value to the
        /// range -128 through 127.
        /// </summary>
        public override string OutputDisplayString => Multiplier.ToString();



        public sbyte Multiplier
        {
            get { return ScrollConfigureOutputActionItem.Multiplier; }
            set { SetProperty(ScrollConfigureOutputActionItem, () => ScrollConfigureOutputActionItem.Multiplier, value); }
        }



        public ScrollConfigureOutputAction(ScrollConfigureOutputActionItem scrollConfigureOutputActionItem)
        {
            ScrollConfigureOutputActionItem = scrollConfigureOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.ScrollConfigure;
        }

    }
}
