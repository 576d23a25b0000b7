/*
 * Wraps a mouse-button item for the UI. It edits the item's zero-based button id and button state
 * through SetProperty. The display text combines a button name with the transition label.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Converters;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class MouseButtonOutputAction : OutputAction
    {
        public readonly MouseButtonOutputActionItem MouseButtonOutputActionItem;
        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => MouseButtonOutputActionItem;
        public override string OutputDisplayString => GetOutputDisplayString();

        public byte ButtonId
        {
            get { return MouseButtonOutputActionItem.ButtonId; }
            set { SetProperty(MouseButtonOutputActionItem, nameof(MouseButtonOutputActionItem.ButtonId), value); }
        }

        public ButtonState Transition
        {
            get { return MouseButtonOutputActionItem.ButtonState; }
            set { SetProperty(MouseButtonOutputActionItem, nameof(MouseButtonOutputActionItem.ButtonState), value); }
        }

        /// <summary>
        /// Rebuilt on each read. It runs the indices 0 to Constants.MouseButtonMax - 1 through
        /// MouseButtonPlusOneConverter to get the display strings.
        /// </summary>
        public List<string> ButtonIds
        {
            get
            {
                MouseButtonPlusOneConverter converter = new MouseButtonPlusOneConverter();
                return Enumerable.Range(0, Constants.MouseButtonMax).Select(i=>(string)converter.Convert(i,typeof(string),null,CultureInfo.CurrentCulture)).ToList();
            }
        }

        public MouseButtonOutputAction(MouseButtonOutputActionItem mouseButtonOutputActionItem  )
        {
            MouseButtonOutputActionItem = mouseButtonOutputActionItem;

            DesiredOutputActionTypeId = OutputActionTypeId.MouseButton;
        }

        private string GetOutputDisplayString()
        {
            string buttonCmd = string.Empty;
            // Ids 0, 1 and 2 get the left, right and middle click labels. Any higher id is
            // numbered one-based, so ButtonId 4 displays as button 5.
            if (ButtonId == 0)
            {
                buttonCmd = DisplayStrings.ButtonOutputLeftClickLabel;
            }
            else if (ButtonId == 1)
            {
                buttonCmd = DisplayStrings.ButtonOutputRightClickLabel;
            }
            else if (ButtonId == 2)
            {
                buttonCmd = DisplayStrings.ButtonOutputMiddleClickLabel;
            }
            else
            {
                buttonCmd = string.Format(DisplayStrings.MouseButtonLabelFormat, ButtonId+1);
            }

            // Tap and Down have their own labels, and any other state is shown as Up.
            var transitionString = Transition == ButtonState.Tap
                ? DisplayStrings.ButtonStateTap
                : Transition == ButtonState.Down ? DisplayStrings.DownLabel : DisplayStrings.UpLabel;

            return string.Format(DisplayStrings.MouseButtonOutputActionLabelFormat, buttonCmd, transitionString);

        }
    }
 
}
