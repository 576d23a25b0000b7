/*
 * Exposes a joystick hat output item for binding: Direction, UsesData and ButtonState each read
 * from the wrapped item and write back to it through SetProperty. The constructor stores the item
 * and marks the action as the JoystickHatBool type.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class JoystickHatBoolOutputAction : OutputAction
    {
        public readonly JoystickHatBoolOutputActionItem JoystickHatBoolOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => JoystickHatBoolOutputActionItem;

        /// <summary>
        /// The label is the enum member name of Direction with no localization, so renaming a
        /// HatDirection member changes what users see.
        /// </summary>
        public override string OutputDisplayString => Direction.ToString();


        public HatDirection Direction
        {
            get { return JoystickHatBoolOutputActionItem.Direction; }
            set { SetProperty(JoystickHatBoolOutputActionItem, () => JoystickHatBoolOutputActionItem.Direction, value); }
        }

        public bool UsesData
        {
            get { return JoystickHatBoolOutputActionItem.UsesData; }
            set { SetProperty(JoystickHatBoolOutputActionItem, () => JoystickHatBoolOutputActionItem.UsesData, value); }
        }
        public ButtonState ButtonState
        {
            get { return JoystickHatBoolOutputActionItem.ButtonState; }
            set { SetProperty(JoystickHatBoolOutputActionItem, () => JoystickHatBoolOutputActionItem.ButtonState, value); }
        }



        public JoystickHatBoolOutputAction(JoystickHatBoolOutputActionItem joystickHatBoolOutputActionItem)
        {
            JoystickHatBoolOutputActionItem = joystickHatBoolOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.JoystickHatBool;
        }


    }
}
