/*
 * Defines the bindable base that every output-action view model builds on, together with factories
 * that map a user-facing output category or a config item to the matching wrapper. Each subclass
 * exposes its config item through SpecificOutputActionItem, and validity and type-changeability
 * are read from that item. Any property change also refreshes IsValid and OutputDisplayString, so
 * the UI updates derived text without each subclass raising them.
 */
using System;
using Prism.Mvvm;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    /// <summary>
    /// Subclasses wrap one config item and store their values on it rather than in fields of their
    /// own.
    /// </summary>
    public abstract class OutputAction : BindableBaseExtender
    {
        /// <summary>
        /// The config item this wrapper edits. IsValid and IsOutputActionTypeChangeable both read
        /// it, so it must be non-null once construction finishes.
        /// </summary>
        public abstract OutputActionItem SpecificOutputActionItem { get; }

        /// <summary>
        /// Short summary text for the action, shown in the UI and refreshed after every property
        /// change.
        /// </summary>
        public abstract string OutputDisplayString { get; }

        /// <summary>
        /// If this isn't set, we unfortunately display an empty string in the
        /// display string box. That isn't going to be too helpful for users.
        /// This way we can set this to the appropriate value and then display the
        /// desired string.
        /// </summary>
        public virtual OutputActionTypeId? DesiredOutputActionTypeId { get; set; }

        /// <summary>
        /// Defers to the item's own validity; subclasses may override this.
        /// </summary>
        public virtual bool IsValid
        {
            get { return this.SpecificOutputActionItem.IsValid; }
        }

        public bool IsOutputActionTypeChangeable
        {
            // True only while the item is the empty None type, so an action that already has a
            // concrete type reports that its type cannot be changed.
            get { return this.SpecificOutputActionItem.TypeId == OutputActionTypeId.None; }
        }

        /// <summary>
        /// Overriden so that dependent properties update correctly.
        /// </summary>
        /// <param name="propertyName">the name of the changing property.</param>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The guard stops recursion, because the two extra notifications call this override
            // again. A change to KeyCode, for example, raises KeyCode, IsValid and
            // OutputDisplayString, and then stops. A null property name also passes the guard and
            // triggers both extra notifications.
            if (propertyName != nameof(this.IsValid) && propertyName != nameof(this.OutputDisplayString))
            {
                this.OnPropertyChanged(nameof(this.IsValid));
                this.OnPropertyChanged(nameof(this.OutputDisplayString));
            }
        }

        /// <summary>
        /// Turns a user-facing output category into a wrapper around a freshly created item of one
        /// default type for that category, and then uses the item-based factory below. For example,
        /// MouseClicksAndScrolling starts as a mouse-button output and GameController starts as a
        /// game-device-select output.
        /// </summary>
        public static OutputAction Create(UiConstants.UserOutputType userOutputType)
        {
            switch (userOutputType)
            {
                case UiConstants.UserOutputType.DoNothing:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.None));
                case UiConstants.UserOutputType.MouseClicksAndScrolling:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.MouseButtonOutput));
                case UiConstants.UserOutputType.KeyboardAndMedia:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.KeyboardKeyOutput));
                case UiConstants.UserOutputType.TactileFeedback:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.HapticFeedbackOutput));
                case UiConstants.UserOutputType.OledScreenAndLogoBacklight:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.OledSetOutput));
                case UiConstants.UserOutputType.RepeatWaitStop:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.WaitOutput));
                case UiConstants.UserOutputType.GameController:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.GameDeviceSelectOutput));
                case UiConstants.UserOutputType.MousePointerMovement:
                    
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.MousePointerOutput));
                case UiConstants.UserOutputType.DpiAndTracking:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.DpiSelectOutput));
                case UiConstants.UserOutputType.ProfilesAndSettings:
                    return OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.ProfileSelectOutput));
                default:
                    // A category with no case here throws instead of returning a default action.
                    throw new ArgumentOutOfRangeException(nameof(userOutputType), userOutputType, null);
            }
        }

        /// <summary>
        /// Chooses the wrapper class from the item's TypeId and casts the item to that wrapper's
        /// item type. The cast throws InvalidCastException if the item's runtime class does not
        /// match its TypeId.
        /// </summary>
        public static OutputAction Create(OutputActionItem outputActionItem)
        {
            switch (outputActionItem.TypeId)
            {
                case OutputActionTypeId.None:
                    // The None type maps to the do-nothing wrapper; its item type is the only one
                    // for which IsOutputActionTypeChangeable returns true.
                    return new DoNothingOutputAction((DoNothingOutputActionItem)outputActionItem);
                case OutputActionTypeId.MousePointerOutput:
                    return new MousePointerOutputAction((MousePointerOutputActionItem)outputActionItem);
                case OutputActionTypeId.MouseButtonOutput:
                    return new MouseButtonOutputAction((MouseButtonOutputActionItem)outputActionItem);
                case OutputActionTypeId.MouseScrollOutput:
                    return new MouseScrollOutputAction((MouseScrollOutputActionItem)outputActionItem);
                case OutputActionTypeId.KeyboardKeyOutput:
                    return new KeyboardKeyOutputAction((KeyboardKeyOutputActionItem)outputActionItem);
                case OutputActionTypeId.SystemOutput:
                    return new SystemOutputAction((SystemOutputActionItem)outputActionItem);
                case OutputActionTypeId.JoystickStickOutput:
                    return new JoystickStickOutputAction((JoystickStickOutputActionItem)outputActionItem);
                case OutputActionTypeId.JoystickButtonOutput:
                    return new JoystickButtonOutputAction((JoystickButtonOutputActionItem)outputActionItem);
                case OutputActionTypeId.JoystickSliderOutput:
                    return new JoystickSliderOutputAction((JoystickSliderOutputActionItem)outputActionItem);
                case OutputActionTypeId.JoystickHatBoolOutput:
                    return new JoystickHatBoolOutputAction((JoystickHatBoolOutputActionItem)outputActionItem);
                case OutputActionTypeId.GamepadStickOutput:
                    return new GamepadStickOutputAction((GamepadStickOutputActionItem)outputActionItem);
                case OutputActionTypeId.GamepadButtonOutput:
                    return new GamepadButtonOutputAction((GamepadButtonOutputActionItem)outputActionItem);
                case OutputActionTypeId.GamepadTriggerOutput:
                    return new GamepadTriggerOutputAction((GamepadTriggerOutputActionItem)outputActionItem);
                case OutputActionTypeId.GamepadDpadBoolOutput:
                    return new GamepadDpadBoolOutputAction((GamepadDpadBoolOutputActionItem)outputActionItem);
                case OutputActionTypeId.XboxStickOutput:
                    return new XboxStickOutputAction((XboxStickOutputActionItem)outputActionItem);
                case OutputActionTypeId.XboxButtonOutput:
                    return new XboxButtonOutputAction((XboxButtonOutputActionItem)outputActionItem);
                case OutputActionTypeId.XboxTriggerOutput:
                    return new XboxTriggerOutputAction((XboxTriggerOutputActionItem)outputActionItem);
                case OutputActionTypeId.XboxDpadBoolOutput:
                    return new XboxDpadBoolOutputAction((XboxDpadBoolOutputActionItem)outputActionItem);
                case OutputActionTypeId.HapticFeedbackOutput:
                    return new HapticFeedbackOutputAction((HapticFeedbackOutputActionItem)outputActionItem);
                case OutputActionTypeId.ProfileSelectOutput:
                    return new ProfileSelectOutputAction((ProfileSelectOutputActionItem)outputActionItem);
                case OutputActionTypeId.ProfileJumpOutput:
                    return new ProfileJumpOutputAction((ProfileJumpOutputActionItem)outputActionItem);
                case OutputActionTypeId.DpiSelectOutput:
                    return new DpiSelectOutputAction((DpiSelectOutputActionItem)outputActionItem);
                case OutputActionTypeId.DpiLiftOffSelectOutput:
                    // The DPI lift-off type is wrapped by the class named
                    // LiftOffSelectOutputAction; the enum name and the class name differ.
                    return new LiftOffSelectOutputAction((LiftOffSelectOutputActionItem)outputActionItem);
                case OutputActionTypeId.DpiConfigureOutput:
                    return new DpiConfigureOutputAction((DpiConfigureOutputActionItem)outputActionItem);
                case OutputActionTypeId.LedSetOutput:
                    return new LedSetOutputAction((LedSetOutputActionItem)outputActionItem);
                case OutputActionTypeId.LedPreviousOutput:
                    return new LedPreviousOutputAction((LedPreviousOutputActionItem)outputActionItem);
                case OutputActionTypeId.OledSetOutput:
                    return new OledSetOutputAction((OledSetOutputActionItem)outputActionItem);
                case OutputActionTypeId.OledPreviousOutput:
                    return new OledPreviousOutputAction((OledPreviousOutputActionItem)outputActionItem);
                case OutputActionTypeId.ScrollConfigureOutput:
                    return new ScrollConfigureOutputAction((ScrollConfigureOutputActionItem)outputActionItem);
                case OutputActionTypeId.ClickDebounceOutput:
                    // The ClickDebounceOutput type is wrapped by ClickConfigureOutputAction and
                    // needs a ClickConfigureOutputActionItem.
                    return new ClickConfigureOutputAction((ClickConfigureOutputActionItem)outputActionItem);
                case OutputActionTypeId.UserOutput:
                    // UserOutput shares the system wrapper, so its item must be a
                    // SystemOutputActionItem or the cast throws.
                    return new SystemOutputAction((SystemOutputActionItem)outputActionItem);
                case OutputActionTypeId.GoToOutputActionOutput:
                    return new GoToOutputActionOutputAction((GoToOutputActionOutputActionItem)outputActionItem);
                case OutputActionTypeId.AlternateOutputActionsOutput:
                    return new AlternateOutputActionsOutputAction((AlternateOutputActionsOutputActionItem)outputActionItem);
                case OutputActionTypeId.KeyboardMediaOutput:
                    return new KeyboardMediaOutputAction((KeyboardMediaOutputActionItem)outputActionItem);
                case OutputActionTypeId.StopLoopingOutputActionsOutput:
                    return new StopLoopingOutputAction((StopLoopingOutputActionItem)outputActionItem);
                case OutputActionTypeId.WaitOutput:
                    return new WaitOutputAction((WaitOutputActionItem)outputActionItem);
                case OutputActionTypeId.ImuAnglesZeroOutput:
                    return new ImuAnglesZeroOutputAction((ImuAnglesZeroOutputActionItem)outputActionItem);
                case OutputActionTypeId.GameDeviceSelectOutput:
                    return new GameDeviceSelectOutputAction((GameDeviceSelectOutputActionItem)outputActionItem);
                case OutputActionTypeId.OledFlashOutput:
                    return new OledFlashOutputAction((OledFlashOutputActionItem)outputActionItem);
                case OutputActionTypeId.KeyboardKeyStringOutput:
                    return new KeyboardKeyStringOutputAction((KeyboardKeyStringOutputActionItem) outputActionItem);
                default:
                    // Any TypeId without a case, including values added to the enum later, throws
                    // instead of returning a placeholder.
                    throw new ArgumentOutOfRangeException(nameof(outputActionItem),
                        "That Output Action Type isn't implemented yet.");
            }
        }

        public OutputAction Clone()
        {
            // MemberwiseClone copies fields shallowly, so the clone holds the same item object as
            // the original, and edits through either wrapper change that shared item.
            return (OutputAction)this.MemberwiseClone();
        }
    }
}
