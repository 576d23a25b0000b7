/*
 * Exposes a mouse pointer output item for binding, presenting its XCount and YCount as XMultiplier
 * and YMultiplier; reads come from the item and writes go back to it through SetProperty. The
 * label is a fixed localized string for pointer movement and does not show the multipliers.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class MousePointerOutputAction : OutputAction
    {
        public readonly MousePointerOutputActionItem MousePointerOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => MousePointerOutputActionItem;

        public override string OutputDisplayString => Resources.DisplayStrings.UserOutputTypeMousePointerMovement;

        /// <summary>
        /// The float value passes through unchanged, with no clamping or scaling.
        /// </summary>
        public float XMultiplier
        {
            get { return MousePointerOutputActionItem.XCount; }
            set { SetProperty(MousePointerOutputActionItem, () => MousePointerOutputActionItem.XCount, value); }
        }
        public float YMultiplier
        {
            get { return MousePointerOutputActionItem.YCount; }
            set { SetProperty(MousePointerOutputActionItem, () => MousePointerOutputActionItem.YCount, value); }
        }




        public MousePointerOutputAction(MousePointerOutputActionItem mousePointerOutputActionItem)
        {
            MousePointerOutputActionItem = mousePointerOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.MousePointer;
        }



    }
}
