/*
 * Wraps a joystick-button item for the UI. It edits the item's button id and button state through
 * SetProperty and builds a one-based label with the transition name.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class JoystickButtonOutputAction : OutputAction
    {
        public readonly JoystickButtonOutputActionItem JoystickButtonOutputActionItem;
        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => JoystickButtonOutputActionItem;
        /// <summary>
        /// ButtonId is zero-based and shown one-based, so id 0 reads as button 1. Tap and Down have
        /// their own labels, and any other state is shown as Up.
        /// </summary>
        public override string OutputDisplayString => string.Format(DisplayStrings.JoystickButtonOutputLabelFormat,
            ButtonId + 1,
            Transition == ButtonState.Tap ? DisplayStrings.ButtonStateTap : Transition == ButtonState.Down ? DisplayStrings.DownLabel : DisplayStrings.UpLabel);


        public byte ButtonId
        {
            get { return JoystickButtonOutputActionItem.ButtonId; }
            set { SetProperty(JoystickButtonOutputActionItem, nameof(JoystickButtonOutputActionItem.ButtonId), value); }
        }

        public ButtonState Transition
        {
            get { return JoystickButtonOutputActionItem.ButtonState; }
            set { SetProperty(JoystickButtonOutputActionItem, nameof(JoystickButtonOutputActionItem.ButtonState), value); }
        }

        /// <summary>
        /// Built once per instance and holds the values 1 through Constants.JoyStickButtonMax as
        /// bytes.
        /// </summary>
        public List<byte> ButtonIds { get; } = Enumerable.Range(1, Constants.JoyStickButtonMax).Select(i => (byte) i).ToList();

        public JoystickButtonOutputAction(JoystickButtonOutputActionItem joystickButtonOutputActionItem)
        {
            JoystickButtonOutputActionItem = joystickButtonOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.JoystickButton;
        }
    }
}
