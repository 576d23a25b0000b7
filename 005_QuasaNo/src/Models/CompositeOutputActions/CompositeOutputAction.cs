/*
 * Groups related output actions under one user-facing choice. A composite holds one action per
 * kind in its group, remembers which one is selected, and forwards that selection's item and
 * display text. CreateComposite builds the matching subclass around an existing action, fills the
 * other slots with fresh default actions, and assigns the selection last in each object
 * initializer. Setting a slot runs SetOutputActionProperty, which gives the subclass a chance to
 * rebuild Outputs through UpdateOutputs. Changes on the selected action are relayed through a weak
 * PropertyChanged subscription to this object, to the owning ActionMapping and, for validity, to
 * the Prism event aggregator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Events;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models.CompositeOutputActions
{
    /// <summary>
    /// Parent of a grouping of smaller OutputActions broken along the lines of what we
    /// want to show the user for choices
    /// </summary>
    public abstract class CompositeOutputAction : OutputAction, IUserOutputType
    {
        /// <summary>
        /// Choices offered to the user as label and action pairs. A list of pairs keeps insertion
        /// order and, unlike a dictionary, accepts a repeated label.
        /// </summary>
        private List<KeyValuePair<string, OutputAction>> _outputs;

        /// <summary>
        /// The action currently in effect, and the only child whose property changes this composite
        /// listens to.
        /// </summary>
        private OutputAction _selectedOutputAction;

        /// <summary>
        /// The context in which this OutputAction is executed
        /// </summary>
        public ActionMapping ActionMapping { get; }

        /// <summary>
        /// Only assigning a whole new list goes through SetProperty. Adding to or removing from the
        /// existing list does not pass through this setter.
        /// </summary>
        public List<KeyValuePair<string, OutputAction>> Outputs
        {
            get { return _outputs; }
            set { SetProperty(ref _outputs, value); }
        }

        /// <summary>
        /// Swapping the selection moves the listener from the old action to the new one. Only when
        /// there was a previous selection does it also call the mapping. Assigning the first
        /// selection inside a factory initializer therefore never calls ReplaceOutputAction.
        /// </summary>
        public OutputAction SelectedOutputAction
        {
            get { return _selectedOutputAction; }
            set
            {
                // Subscribe to new (bubble up IsValid state)
                var prevOutput = _selectedOutputAction;
                // The old value is captured before this call because SetProperty writes the field.
                // The subscription below uses whatever the field holds afterwards.
                SetProperty(ref _selectedOutputAction, value);
                // A null selection leaves nothing subscribed. An empty property name makes
                // PropertyChangedEventManager deliver every property change, and the weak event
                // manager keeps no strong reference from the selected action to this composite.
                if (_selectedOutputAction != null)
                    PropertyChangedEventManager.AddHandler(_selectedOutputAction, OnSelectedOutputActionPropertyChanged, string.Empty);

                // Unsubscribe from previous
                if (prevOutput != null)
                {
                    // Removal uses the same handler and empty name as the add, so the matching
                    // registration is dropped.
                    PropertyChangedEventManager.RemoveHandler(prevOutput, OnSelectedOutputActionPropertyChanged, string.Empty);
                    // Runs after the listener has moved, with this composite passed as both
                    // arguments.
                    ActionMapping.ReplaceOutputAction(this, this);
                }
            }
        }

        /// <summary>
        /// Each subclass reports the user-facing group it represents.
        /// </summary>
        public abstract UserOutputType UserOutputType { get; }

        /// <summary>
        /// Forwards the selected child's item and yields null while nothing is selected. The
        /// property is sealed, so every composite reports its selection's item rather than one of
        /// its own.
        /// </summary>
        public sealed override OutputActionItem SpecificOutputActionItem => SelectedOutputAction?.SpecificOutputActionItem;

        /// <summary>
        /// Unlike SpecificOutputActionItem, this dereferences the selection directly, so
        /// SelectedOutputAction is expected to be set before this is read.
        /// </summary>
        public sealed override string OutputDisplayString => SelectedOutputAction.OutputDisplayString;

        /// <summary>
        /// Stores the mapping that the selection setter and the change handler both call into.
        /// </summary>
        protected CompositeOutputAction(ActionMapping actionMapping)
        {
            ActionMapping = actionMapping;
        }

        /// <summary>
        /// Child slot setters call this so that storing a new child is followed by UpdateOutputs.
        /// CallerMemberName supplies the slot property's name; for example, setting
        /// MousePointerOutputAction raises a change named "MousePointerOutputAction".
        /// </summary>
        protected void SetOutputActionProperty<T>(ref T storage, T value,
            [CallerMemberName] string propertyName = null)
        {
            SetProperty(ref storage, value, propertyName);
            // Runs unconditionally after the store, whatever SetProperty decided.
            UpdateOutputs();
        }

        /// <summary>
        /// Subclasses rebuild Outputs here from their current slots. In a factory initializer it
        /// runs once per slot assigned, before SelectedOutputAction is set.
        /// </summary>
        protected abstract void UpdateOutputs();

        /// <summary>
        /// Receives every property change of the selected action and routes it by property name.
        /// </summary>
        private void OnSelectedOutputActionPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // A validity change bubbles up as this composite's own IsValid change, and a
            // configuration change is announced to Prism subscribers.
            if (propertyChangedEventArgs.PropertyName == nameof(IsValid))
            {
                OnPropertyChanged(nameof(IsValid));
                ActionMapping.EventAggregator.GetEvent<ConfigurationChangedEvent>().Publish();
            }
            else if (propertyChangedEventArgs.PropertyName == nameof(OutputDisplayString))
            {
                // Re-raised here because this composite's OutputDisplayString forwards to the
                // child, so bindings to it need the notice.
                OnPropertyChanged(nameof(OutputDisplayString));
            }
            else
            {
                // Any other property change, including one with a null or empty name, makes the
                // owning mapping re-raise both its activation and its deactivation display
                // strings.
                ActionMapping.RaisePropertyChanged(nameof(ActionMapping.ActivationOutputActionsDisplayString));
                ActionMapping.RaisePropertyChanged(nameof(ActionMapping.DeactivationOutputActionsDisplayString));
            }
        }

        /// <summary>
        /// Factory for creation of a CompositeOutputAction/wraps an OutputAction that we can create by default
        /// </summary>
        public static CompositeOutputAction CreateComposite(ActionMapping actionMapping, UserOutputType userOutputType)
        {
            // Builds a composite from a group the user picked, rather than from an existing
            // action.
            switch (userOutputType)
            {
                case UserOutputType.DoNothing:
                    throw new NotImplementedException();
                case UserOutputType.KeyboardAndMedia:
                    // Fills the key slot from a default item created for Keyboard_Key. The base
                    // Create turns that item into an action, which is then cast to
                    // KeyboardKeyOutputAction.
                    return new KeyboardAndMediaCompositeOutputAction(actionMapping)
                    {
                        KeyboardKeyOutputAction = (KeyboardKeyOutputAction)Create(OutputActionItem.Create(ZMouseConfig.OutputActionEnums.OutputActionTypeId.Keyboard_Key))
                    };
                case UserOutputType.GameController:
                    throw new NotImplementedException();
                case UserOutputType.MouseClicksAndScrolling:
                    throw new NotImplementedException();
                case UserOutputType.ProfilesAndSettings:
                    throw new NotImplementedException();
                case UserOutputType.TactileFeedback:
                    throw new NotImplementedException();
                default:
                    // Values outside the enum's named members land here, reporting the parameter
                    // name and the value received.
                    throw new ArgumentOutOfRangeException(nameof(userOutputType), userOutputType, null);
            }
        }

        /// <summary>
        /// Wraps an existing action in the composite for its group, chosen by the type id of the
        /// action's item. The action and its item must be non-null, and the action's concrete class
        /// must match that id, or the cast throws InvalidCastException.
        /// </summary>
        public static OutputAction CreateComposite(ActionMapping actionMapping, OutputAction outputAction)
        {
            var typeId = outputAction.SpecificOutputActionItem.TypeId;
            switch (typeId)
            {
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Nothing:
                    // Single-member groups put the action in their only slot and select it.
                    return new DoNothingCompositeOutputAction(actionMapping)
                    {
                        DoNothingOutputAction = (DoNothingOutputAction) outputAction,
                        SelectedOutputAction = (DoNothingOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Mouse_Pointer_All:
                    return new MousePointerCompositeOutputAction(actionMapping)
                    {
                        MousePointerOutputAction = (MousePointerOutputAction) outputAction,
                        SelectedOutputAction = (MousePointerOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Mouse_Button:
                    // Example: a Mouse_Button action becomes a clicks-and-scrolling composite
                    // holding that button action as the selection. A fresh scroll action on a new
                    // default item sits beside it, so the user can switch to scrolling.
                    return new MouseClicksAndScrollingCompositeOutputAction(actionMapping)
                    {
                        MouseButtonOutputAction = (MouseButtonOutputAction) outputAction,
                        MouseScrollOutputAction = new MouseScrollOutputAction(new MouseScrollOutputActionItem()),
                        SelectedOutputAction = (MouseButtonOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Mouse_Scroll:
                    // Mirror of the button case: the incoming scroll action is kept and selected,
                    // and the button slot gets a new default.
                    return new MouseClicksAndScrollingCompositeOutputAction(actionMapping)
                    {
                        MouseScrollOutputAction = (MouseScrollOutputAction) outputAction,
                        MouseButtonOutputAction = new MouseButtonOutputAction(new MouseButtonOutputActionItem()),
                        SelectedOutputAction = (MouseScrollOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Keyboard_Key:
                    // The three keyboard cases share one composite type. Whichever of key, key
                    // string or media arrives is kept and selected, and the other two get default
                    // actions.
                    return new KeyboardAndMediaCompositeOutputAction(actionMapping)
                    {
                        KeyboardKeyOutputAction = (KeyboardKeyOutputAction) outputAction,
                        KeyboardKeyStringOutputAction = new KeyboardKeyStringOutputAction(new KeyboardKeyStringOutputActionItem()),
                        KeyboardMediaOutputAction = new KeyboardMediaOutputAction(new KeyboardMediaOutputActionItem()),
                        SelectedOutputAction = (KeyboardKeyOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Keyboard_Key_String:
                    return new KeyboardAndMediaCompositeOutputAction(actionMapping)
                    {
                        KeyboardKeyOutputAction = new KeyboardKeyOutputAction(new KeyboardKeyOutputActionItem()),
                        KeyboardKeyStringOutputAction = (KeyboardKeyStringOutputAction)outputAction,
                        KeyboardMediaOutputAction = new KeyboardMediaOutputAction(new KeyboardMediaOutputActionItem()),
                        SelectedOutputAction = (KeyboardKeyStringOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Keyboard_Media:
                    return new KeyboardAndMediaCompositeOutputAction(actionMapping)
                    {
                        KeyboardKeyOutputAction = new KeyboardKeyOutputAction(new KeyboardKeyOutputActionItem()),
                        KeyboardKeyStringOutputAction = new KeyboardKeyStringOutputAction(new KeyboardKeyStringOutputActionItem()),
                        KeyboardMediaOutputAction = (KeyboardMediaOutputAction) outputAction,
                        SelectedOutputAction = (KeyboardMediaOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joystick_Button:
                    return new JoystickButtonCompositeOutputAction(actionMapping)
                    {
                        JoystickButtonOutputAction = (JoystickButtonOutputAction) outputAction,
                        SelectedOutputAction = (JoystickButtonOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joystick_Stick:
                    // Here the sibling is built from OutputActionItem.Create with the sibling's
                    // type id and a cast to the specific item type, instead of a direct item
                    // constructor.
                    return new AnalogGameControllerOutputAction(actionMapping)
                    {
                        JoystickStickOutputAction = (JoystickStickOutputAction) outputAction,
                        JoystickSliderOutputAction = new JoystickSliderOutputAction((JoystickSliderOutputActionItem) OutputActionItem.Create(ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joystick_Slider)),
                        SelectedOutputAction = (JoystickStickOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joystick_Slider:
                    return new AnalogGameControllerOutputAction(actionMapping)
                    {
                        JoystickStickOutputAction = new JoystickStickOutputAction((JoystickStickOutputActionItem) OutputActionItem.Create(ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joystick_Stick)),
                        JoystickSliderOutputAction = (JoystickSliderOutputAction) outputAction,
                        SelectedOutputAction = (JoystickSliderOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joystick_Shift:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joystick_Dpad:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Game_Device_Sequence:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Keyboard_Stroke:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joypad_Simulator_Emulator:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joypad_Simulator_Dpad:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joypad_Simulator_Buttons:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Joypad_Simulator_Sticks:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Haptic_Feedback:
                    return new TactileFeedbackCompositeOutputAction(actionMapping)
                    {
                        HapticFeedbackOutputAction = (HapticFeedbackOutputAction) outputAction,
                        SelectedOutputAction = (HapticFeedbackOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Profile_Select:
                    // Profile select, profile jump and IMU angle zeroing share one composite. The
                    // incoming action fills its own slot and the other two get defaults.
                    return new ProfilesAndSettingsCompositeOutputAction(actionMapping)
                    {
                        ProfileSelectOutputAction = (ProfileSelectOutputAction) outputAction,
                        ProfileJumpOutputAction = new ProfileJumpOutputAction(new ProfileJumpOutputActionItem()),
                        ImuAnglesZeroOutputAction = new ImuAnglesZeroOutputAction(new ImuAnglesZeroOutputActionItem()),
                        SelectedOutputAction = (ProfileSelectOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Profile_Save:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Profile_Jump:
                    return new ProfilesAndSettingsCompositeOutputAction(actionMapping)
                    {
                        ProfileSelectOutputAction = new ProfileSelectOutputAction(new ProfileSelectOutputActionItem()),
                        ProfileJumpOutputAction = (ProfileJumpOutputAction) outputAction,
                        ImuAnglesZeroOutputAction = new ImuAnglesZeroOutputAction(new ImuAnglesZeroOutputActionItem()),
                        SelectedOutputAction = (ProfileJumpOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.DPI_Select:
                    // DPI select and lift-off select are paired, and the slot not supplied gets a
                    // fresh default.
                    return new DpiAndTrackingCompositeOutputAction(actionMapping)
                    {
                        DpiSelectOutputAction = (DpiSelectOutputAction)outputAction,
                        LiftOffSelectOutputAction = new LiftOffSelectOutputAction(new LiftOffSelectOutputActionItem()),
                        SelectedOutputAction = (DpiSelectOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.LiftOff_Select:
                    return new DpiAndTrackingCompositeOutputAction(actionMapping)
                    {
                        DpiSelectOutputAction = new DpiSelectOutputAction(new DpiSelectOutputActionItem()),
                        LiftOffSelectOutputAction = (LiftOffSelectOutputAction)outputAction,
                        SelectedOutputAction = (LiftOffSelectOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Dpi_Configure:
                    return new DpiConfigureCompositeOutputAction(actionMapping)
                    {
                        DpiConfigureOutputAction = (DpiConfigureOutputAction)outputAction,
                        SelectedOutputAction = (DpiConfigureOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Oled_Set:
                    // The OLED and LED group has four slots, and the three not supplied are built
                    // fresh for each composite.
                    return new OledScreenAndLogoBacklightCompositeOutputAction(actionMapping)
                    {
                        OledSetOutputAction = (OledSetOutputAction) outputAction,
                        OledFlashOutputAction = new OledFlashOutputAction(new OledFlashOutputActionItem()),
                        OledPreviousOutputAction = new OledPreviousOutputAction(new OledPreviousOutputActionItem()),
                        LedSetOutputAction = new LedSetOutputAction(new LedSetOutputActionItem()),
                        SelectedOutputAction = (OledSetOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Oled_Add_Repeater:
                    // Not including in composite list
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Oled_Flash:
                    return new OledScreenAndLogoBacklightCompositeOutputAction(actionMapping)
                    {
                        OledSetOutputAction = new OledSetOutputAction(new OledSetOutputActionItem()),
                        OledFlashOutputAction = (OledFlashOutputAction) outputAction,
                        OledPreviousOutputAction = new OledPreviousOutputAction(new OledPreviousOutputActionItem()),
                        LedSetOutputAction = new LedSetOutputAction(new LedSetOutputActionItem()),
                        SelectedOutputAction = (OledFlashOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Oled_Previous:
                    return new OledScreenAndLogoBacklightCompositeOutputAction(actionMapping)
                    {
                        OledSetOutputAction = new OledSetOutputAction(new OledSetOutputActionItem()),
                        OledFlashOutputAction = new OledFlashOutputAction(new OledFlashOutputActionItem()),
                        OledPreviousOutputAction = (OledPreviousOutputAction) outputAction,
                        LedSetOutputAction = new LedSetOutputAction(new LedSetOutputActionItem()),
                        SelectedOutputAction = (OledPreviousOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Led_Set:
                    return new OledScreenAndLogoBacklightCompositeOutputAction(actionMapping)
                    {
                        OledSetOutputAction = new OledSetOutputAction(new OledSetOutputActionItem()),
                        OledFlashOutputAction = new OledFlashOutputAction(new OledFlashOutputActionItem()),
                        OledPreviousOutputAction = new OledPreviousOutputAction(new OledPreviousOutputActionItem()),
                        LedSetOutputAction = (LedSetOutputAction) outputAction,
                        SelectedOutputAction = (LedSetOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Condition_If:
                    throw new NotImplementedException();
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Loop_Repeat:
                    // The Loop_Repeat id maps to the go-to slot, while the wait, alternate and
                    // stop slots are filled with defaults.
                    return new RepeatWaitStopCompositeOutputAction(actionMapping)
                    {
                        WaitOutputAction = new WaitOutputAction(new WaitOutputActionItem()),
                        AlternateOutputActionsOutputAction = new AlternateOutputActionsOutputAction(new AlternateOutputActionsOutputActionItem()),
                        StopLoopingOutputAction = new StopLoopingOutputAction(new StopLoopingOutputActionItem()),
                        GoToOutputActionOutputAction = (GoToOutputActionOutputAction)outputAction,
                        SelectedOutputAction = (GoToOutputActionOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Loop_Alternate_Output:
                    return new RepeatWaitStopCompositeOutputAction(actionMapping)
                    {
                        WaitOutputAction = new WaitOutputAction(new WaitOutputActionItem()),
                        AlternateOutputActionsOutputAction = (AlternateOutputActionsOutputAction)outputAction,
                        StopLoopingOutputAction = new StopLoopingOutputAction(new StopLoopingOutputActionItem()),
                        GoToOutputActionOutputAction = new GoToOutputActionOutputAction(new GoToOutputActionOutputActionItem()),
                        SelectedOutputAction = (AlternateOutputActionsOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Loop_Stop:
                    return new RepeatWaitStopCompositeOutputAction(actionMapping)
                    {
                        WaitOutputAction = new WaitOutputAction(new WaitOutputActionItem()),
                        AlternateOutputActionsOutputAction = new AlternateOutputActionsOutputAction(new AlternateOutputActionsOutputActionItem()),
                        StopLoopingOutputAction = (StopLoopingOutputAction) outputAction,
                        GoToOutputActionOutputAction = new GoToOutputActionOutputAction(new GoToOutputActionOutputActionItem()),
                        SelectedOutputAction = (StopLoopingOutputAction) outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Loop_Wait:
                    return new RepeatWaitStopCompositeOutputAction(actionMapping)
                    {
                        WaitOutputAction = (WaitOutputAction) outputAction,
                        AlternateOutputActionsOutputAction = new AlternateOutputActionsOutputAction(new AlternateOutputActionsOutputActionItem()),
                        StopLoopingOutputAction = new StopLoopingOutputAction(new StopLoopingOutputActionItem()),
                        GoToOutputActionOutputAction = new GoToOutputActionOutputAction(new GoToOutputActionOutputActionItem()),
                        SelectedOutputAction = (WaitOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Profile_Settings_Zero_IMU_Angles:
                    return new ProfilesAndSettingsCompositeOutputAction(actionMapping)
                    {
                        ProfileSelectOutputAction = new ProfileSelectOutputAction(new ProfileSelectOutputActionItem()),
                        ProfileJumpOutputAction = new ProfileJumpOutputAction(new ProfileJumpOutputActionItem()),
                        ImuAnglesZeroOutputAction = (ImuAnglesZeroOutputAction) outputAction,
                        SelectedOutputAction = (ImuAnglesZeroOutputAction)outputAction
                    };
                case ZMouseConfig.OutputActionEnums.OutputActionTypeId.Game_Device_Select:
                    return new GameDeviceSelectCompositeOutputAction(actionMapping)
                    {
                        GameDeviceSelectOutputAction = (GameDeviceSelectOutputAction) outputAction,
                        SelectedOutputAction = (GameDeviceSelectOutputAction)outputAction
                    };
                default:
                    // Any type id without a case above ends here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
