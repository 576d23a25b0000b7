/*
 * Exposes a mouse scroll output item whose Count holds both magnitude and sign. The UI sees a
 * positive Multiplier, and the sign is applied when Multiplier is written. ScrollDirection and
 * ScrollOption pass straight through to the item. The label combines the direction with the
 * multiplier formatted for the current culture.
 */
using System;
using System.Globalization;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class MouseScrollOutputAction : OutputAction
    {
        public readonly MouseScrollOutputActionItem MouseScrollOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => MouseScrollOutputActionItem;

        public override string OutputDisplayString => string.Format(Resources.DisplayStrings.MouseScrollOutputActionLabelFormat, ScrollDirection,Multiplier.ToString(CultureInfo.CurrentCulture));



        public short Multiplier
        {
            // Math.Abs hides the stored sign, so a Count of -3 reads as 3. A Count of
            // short.MinValue would make Math.Abs throw OverflowException.
            get { return Math.Abs(MouseScrollOutputActionItem.Count); }
            set
            {
                var signedValue = value;
                // The sign comes from the direction at the moment of writing. With Down set,
                // writing 3 stores -3, and changing ScrollDirection afterwards leaves the stored
                // sign as it was.
                if (ScrollDirection == ScrollDirection.Down || ScrollDirection == ScrollDirection.Left)
                {
                    signedValue*= -1;
                }
                SetProperty(MouseScrollOutputActionItem, () => MouseScrollOutputActionItem.Count, signedValue);
            }
        }
        public ScrollDirection ScrollDirection
        {
            get { return MouseScrollOutputActionItem.ScrollDirection; }
            set { SetProperty(MouseScrollOutputActionItem, () => MouseScrollOutputActionItem.ScrollDirection, value); }
        }
        public ScrollOption ScrollOption
        {
            get { return MouseScrollOutputActionItem.ScrollOption; }
            set { SetProperty(MouseScrollOutputActionItem, () => MouseScrollOutputActionItem.ScrollOption, value); }
        }
        

        public MouseScrollOutputAction(MouseScrollOutputActionItem mouseScrollOutputActionItem)
        {
            MouseScrollOutputActionItem = mouseScrollOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.MouseScroll;

        }



    }


}
