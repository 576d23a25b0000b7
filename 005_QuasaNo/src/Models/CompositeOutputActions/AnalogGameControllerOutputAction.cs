/*
 * Groups up to six analog controller output actions (joystick stick and slider, gamepad stick and
 * trigger, Xbox stick and trigger) into one composite action that always reports the
 * GameController user output type. Each sub-action has a backing field and is assigned through
 * SetOutputActionProperty. The show-advanced flag is a plain boolean and goes through SetProperty
 * instead. UpdateOutputs turns the six properties into the labeled Outputs list in a fixed order
 * and leaves out any that are unset.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models.CompositeOutputActions
{
    /// <summary>
    ///     Class handling the analog game controller output action.
    /// </summary>
    public class AnalogGameControllerOutputAction : CompositeOutputAction
    {
        /// <summary>
        /// Null until assigned; a null value here keeps the matching entry out of Outputs, as do
        /// the other five output-action fields.
        /// </summary>
        private GamepadStickOutputAction _gamepadStickOutputAction;

        private GamepadTriggerOutputAction _gamepadTriggerOutputAction;

        /// <summary>
        /// A display flag rather than an output action, so it never appears in Outputs.
        /// </summary>
        private bool _isShowAdvancedChecked;

        private JoystickSliderOutputAction _joystickSliderOutputAction;

        private JoystickStickOutputAction _joystickStickOutputAction;

        private XboxStickOutputAction _xboxStickOutputAction;

        private XboxTriggerOutputAction _xboxTriggerOutputAction;

        /// <summary>
        ///     Property to get/set the JoystickStickOutputAction 
        /// </summary>
        public JoystickStickOutputAction JoystickStickOutputAction
        {
            get { return _joystickStickOutputAction; }
            // The output-action properties go through SetOutputActionProperty, while the boolean
            // flag goes through SetProperty.
            set { SetOutputActionProperty(ref _joystickStickOutputAction, value); }
        }

        /// <summary>
        ///     Property to get/set the JoystickSliderOutputAction 
        /// </summary>
        public JoystickSliderOutputAction JoystickSliderOutputAction
        {
            get { return _joystickSliderOutputAction; }
            set { SetOutputActionProperty(ref _joystickSliderOutputAction, value); }
        }

        /// <summary>
        ///     Property to get/set the GamepadStickOutputAction 
        /// </summary>
        public GamepadStickOutputAction GamepadStickOutputAction
        {
            get { return _gamepadStickOutputAction; }
            set { SetOutputActionProperty(ref _gamepadStickOutputAction, value); }
        }

        /// <summary>
        ///     Property to get/set the GamepadTriggerOutputAction 
        /// </summary>
        public GamepadTriggerOutputAction GamepadTriggerOutputAction
        {
            get { return _gamepadTriggerOutputAction; }
            set { SetOutputActionProperty(ref _gamepadTriggerOutputAction, value); }
        }

        /// <summary>
        ///     Property to get/set the XboxStickOutputAction 
        /// </summary>
        public XboxStickOutputAction XboxStickOutputAction
        {
            get { return _xboxStickOutputAction; }
            set { SetOutputActionProperty(ref _xboxStickOutputAction, value); }
        }

        /// <summary>
        ///     Property to get/set the XboxTriggerOutputAction 
        /// </summary>
        public XboxTriggerOutputAction XboxTriggerOutputAction
        {
            get { return _xboxTriggerOutputAction; }
            set { SetOutputActionProperty(ref _xboxTriggerOutputAction, value); }
        }

        /// <summary>
        ///     Property to get/set the IsShowAdvancedChecked.
        /// </summary>
        public bool IsShowAdvancedChecked
        {
            get { return _isShowAdvancedChecked; }
            // Uses SetProperty rather than SetOutputActionProperty because this value is not an
            // output action.
            set { SetProperty(ref _isShowAdvancedChecked, value); }
        }

        /// <summary>
        ///     Property to get the User output type.
        /// </summary>
        public override UserOutputType UserOutputType
        {
            // Returns the same type whichever sub-actions are set.
            get { return UserOutputType.GameController; }
        }

        /// <summary>
        ///     Constructor for this class.
        /// </summary>
        /// <param name="actionMapping">The action mapping</param>
        public AnalogGameControllerOutputAction(ActionMapping actionMapping)
            : base(actionMapping)
        {
        }

        /// <summary>
        ///     Method to update the outputs.
        /// </summary>
        protected override void UpdateOutputs()
        {
            // The order is fixed: joystick, gamepad, then Xbox. Labels repeat, since
            // MainStickLabel keys three entries and TriggerOrAnalogLabel keys two. That is why
            // this is a list of pairs, because a dictionary would reject the duplicate keys. Null
            // entries are filtered after the list is built, and ToList snapshots the result so
            // later reads do not re-query the properties. For example, with only
            // GamepadStickOutputAction and XboxTriggerOutputAction set, Outputs becomes two
            // entries: (MainStickLabel, gamepad stick) and (TriggerOrAnalogLabel, Xbox trigger).
            // With none set, it is an empty list.
            Outputs =
                new List<KeyValuePair<string, OutputAction>>
                {
                    new KeyValuePair<string, OutputAction>(DisplayStrings.MainStickLabel, JoystickStickOutputAction),
                    new KeyValuePair<string, OutputAction>(DisplayStrings.SliderControlLabel, JoystickSliderOutputAction),
                    new KeyValuePair<string, OutputAction>(DisplayStrings.MainStickLabel, GamepadStickOutputAction),
                    new KeyValuePair<string, OutputAction>(DisplayStrings.TriggerOrAnalogLabel, GamepadTriggerOutputAction),
                    new KeyValuePair<string, OutputAction>(DisplayStrings.MainStickLabel, XboxStickOutputAction),
                    new KeyValuePair<string, OutputAction>(DisplayStrings.TriggerOrAnalogLabel, XboxTriggerOutputAction)
                }.Where(o => o.Value != null).ToList();
        }
    }
}
