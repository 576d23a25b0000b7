/*
 * Holds fixed label-to-value tables for the configuration UI. Each public list pairs a text read
 * from Resources.DisplayStrings with the configuration value it stands for: an enum member, a
 * bool, a nullable bool or a list of key codes. Every list is built once by a static initializer
 * when DisplayStringCollections is first touched, so the labels are the resource texts at that
 * moment. A list's entry order is the order its options are offered in. No list repeats a value,
 * so a search from a value back to its label finds at most one entry.
 */
using System.Collections.Generic;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseUI.WpfInfrastructure
{
    /// <summary>
    /// Holds only static fields and no methods. The lists are public and not readonly, so adding,
    /// removing or replacing an entry changes it for every caller that reads the same field.
    /// </summary>
    public static class DisplayStringCollections
    {
        /// <summary>
        /// Gives a label for each of thirteen ZMouseButton values, used as the trigger of an input
        /// action. A button value left out of this list has no label here, so a lookup for it comes
        /// back empty.
        /// </summary>
        public static List<KeyValuePair<string, ZMouseButton>> ZMouseInputButtons = new List<KeyValuePair<string, ZMouseButton>>
        {
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownLeft, ZMouseButton.Left),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownRight, ZMouseButton.Right),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownMiddle, ZMouseButton.Middle),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownThumbTop, ZMouseButton.ThumbTop),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownThumbBottom, ZMouseButton.ThumbBottom),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownEdgeFront, ZMouseButton.EdgeFront),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownEdgeRear, ZMouseButton.EdgeRear),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownFingertipLeft, ZMouseButton.FingertipLeft),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownFingertipRight, ZMouseButton.FingertipRight),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownTriggerLeftPush, ZMouseButton.TriggerLeftPush),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownTriggerLeftPull, ZMouseButton.TriggerLeftPull),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownTriggerRightPush, ZMouseButton.TriggerRightPush),
            new KeyValuePair<string, ZMouseButton>(Resources.DisplayStrings.MouseButtonDropDownTriggerRightPull, ZMouseButton.TriggerRightPull),
        };

        /// <summary>
        /// Gives the six DPI selection modes. Unlike the profile list below, it offers
        /// SelectionType.Specific, under the DpiSelectionTypeValue label, and it leaves out Up and
        /// Down.
        /// </summary>
        public static List<KeyValuePair<string, SelectionType>> DpiSelectionTypeOptions = new List<KeyValuePair<string, SelectionType>>
        {
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.DpiSelectionTypeValue, SelectionType.Specific),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.DpiSelectionTypeIncrease, SelectionType.Increase),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.DpiSelectionTypeDecrease, SelectionType.Decrease),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.DpiSelectionTypeIndex, SelectionType.Index),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.DpiSelectionTypeNext, SelectionType.Next),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.DpiSelectionTypePrevious, SelectionType.Previous)
        };

        /// <summary>
        /// Gives the profile selection modes, which use the same SelectionType enum as the DPI
        /// list. Here Specific is left out and Up and Down are added, so a SelectionType has a
        /// label only in the list that includes it.
        /// </summary>
        public static List<KeyValuePair<string, SelectionType>> ProfileSelectionTypeOptions = new List<KeyValuePair<string, SelectionType>>
        {
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.ProfileSelectionTypeIndex, SelectionType.Index),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.ProfileSelectionTypeNext, SelectionType.Next),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.ProfileSelectionTypePrevious, SelectionType.Previous),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.ProfileSelectionTypeUp, SelectionType.Up),
            new KeyValuePair<string, SelectionType>(Resources.DisplayStrings.ProfileSelectionTypeDown, SelectionType.Down)
        };

        /// <summary>
        /// Holds the ImuAngleType values for pivot regions: clockwise, anticlockwise and an analog
        /// yaw. The tilt list below takes the remaining members used here, so each angle type
        /// appears in only one of the two lists.
        /// </summary>
        public static List<KeyValuePair<string, ImuAngleType>>
            ImuAngleRegionPivotTypes = new List<KeyValuePair<string, ImuAngleType>>
        {
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeClockwisePivot, ImuAngleType.ClockwisePivot),
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeAnticlockwisePivot, ImuAngleType.AnticlockwisePivot),
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeAnalogYaw, ImuAngleType.AnalogYaw),
        };

        /// <summary>
        /// Holds the ImuAngleType values for tilt regions. The forward and backward tilt labels map
        /// to ForwardPitch and BackwardPitch, not to members named as tilts, and the analog roll
        /// and pitch entries come last.
        /// </summary>
        public static List<KeyValuePair<string, ImuAngleType>>
            ImuAngleRegionTiltTypes = new List<KeyValuePair<string, ImuAngleType>>
        {
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeLeftTilt, ImuAngleType.LeftTilt),
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeRightTilt, ImuAngleType.RightTilt),
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeForwardTilt, ImuAngleType.ForwardPitch),
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeBackwardTilt, ImuAngleType.BackwardPitch),
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeAnalogRoll, ImuAngleType.AnalogRoll),
            new KeyValuePair<string, ImuAngleType>(Resources.DisplayStrings.ImuAngleTypeAnalogPitch, ImuAngleType.AnalogPitch),
        };

        /// <summary>
        /// Offers the two ImuAxis choices that an angle can be zeroed on. The tilt label maps to
        /// the single combined TiltXY axis, not to separate X and Y axes.
        /// </summary>
        public static List<KeyValuePair<string, ImuAxis>> ImuAnglesZeroOptions = new List<KeyValuePair<string, ImuAxis>>
        {
            new KeyValuePair<string, ImuAxis>( Resources.DisplayStrings.ImuAnglesZeroTilt , ImuAxis.TiltXY),
            new KeyValuePair<string, ImuAxis>( Resources.DisplayStrings.ImuAnglesZeroPivot, ImuAxis.Pivot),
        };

        /// <summary>
        /// Maps the press label to ActiveStateOption.Ascending and the release label to Descending.
        /// Code that reads the selected value must treat Ascending as press and Descending as
        /// release.
        /// </summary>
        public static List<KeyValuePair<string, ActiveStateOption>> InputButtonStates = new List<KeyValuePair<string, ActiveStateOption>>
        {
            new KeyValuePair<string, ActiveStateOption>(Resources.DisplayStrings.ActiveStatePress, ActiveStateOption.Ascending),
            new KeyValuePair<string, ActiveStateOption>(Resources.DisplayStrings.ActiveStateRelease, ActiveStateOption.Descending),
        };

        /// <summary>
        /// Lists the three joystick stick axes: left-right as X, forward-back as Y and rotation as
        /// Z, each keyed by its display label.
        /// </summary>
        public static List<KeyValuePair<string, JoystickStickAxis>> JoystickAxes = new List<KeyValuePair<string, JoystickStickAxis>>
        {
            new KeyValuePair<string, JoystickStickAxis>(Resources.DisplayStrings.JoystickAxisLeftRight, JoystickStickAxis.LeftRightXAxis),
            new KeyValuePair<string, JoystickStickAxis>(Resources.DisplayStrings.JoystickAxisForwardBack, JoystickStickAxis.ForwardBackYAxis),
            new KeyValuePair<string, JoystickStickAxis>(Resources.DisplayStrings.JoystickAxisRotate, JoystickStickAxis.RotationalZAxis),
        };

        /// <summary>
        /// Pairs each key-code category label with the key-code list for that category. Six of the
        /// lists come from KeyCode and the media list comes from MediaKeyCode. Each value is
        /// whatever list the named member gives while this field is being initialized.
        /// </summary>
        public static List<KeyValuePair<string, List<IKeyCode>>> KeyCodeCategories = new List<KeyValuePair<string, List<IKeyCode>>>
        {
            new KeyValuePair<string, List<IKeyCode>>(Resources.DisplayStrings.KeyCodeCategoryTextString, KeyCode.TextStringKeyCodeSource),
            new KeyValuePair<string, List<IKeyCode>>(Resources.DisplayStrings.KeyCodeCategoryLettersAndNumbers, KeyCode.LettersAndNumbersKeyCodes),
            new KeyValuePair<string, List<IKeyCode>>(Resources.DisplayStrings.KeyCodeCategorySymbols, KeyCode.SymbolsKeyCodes),
            new KeyValuePair<string, List<IKeyCode>>(Resources.DisplayStrings.KeyCodeCategoryModifiersAndActions, KeyCode.ModifiersAndActionsKeyCodes),
            new KeyValuePair<string, List<IKeyCode>>(Resources.DisplayStrings.KeyCodeCategoryFunctions, KeyCode.FunctionKeyCodes),
            new KeyValuePair<string, List<IKeyCode>>(Resources.DisplayStrings.KeyCodeCategoryKeypad, KeyCode.KeypadKeyCodes),
            new KeyValuePair<string, List<IKeyCode>>(Resources.DisplayStrings.KeyCodeCategoryMedia, MediaKeyCode.MediaKeyCodes),
        };

        /// <summary>
        /// Offers only LiftOffLevel.Two and LiftOffLevel.Three. Any other LiftOffLevel member has
        /// no entry, so it cannot be chosen from this list.
        /// </summary>
        public static List<KeyValuePair<string, LiftOffLevel>> LiftOffLevels = new List<KeyValuePair<string, LiftOffLevel>>
        {
            new KeyValuePair<string, LiftOffLevel>(Resources.DisplayStrings.LiftOffLevelTwo, LiftOffLevel.Two),
            new KeyValuePair<string, LiftOffLevel>(Resources.DisplayStrings.LiftOffLevelThree, LiftOffLevel.Three)
        };

        /// <summary>
        /// Maps the Off label to LedConfigMode.Disabled, the fixed colour label to Solid and the
        /// hue rotation label to ColourCycle. Off is the first entry.
        /// </summary>
        public static List<KeyValuePair<string, LedConfigMode>> LightingModes = new List<KeyValuePair<string, LedConfigMode>>
        {
            new KeyValuePair<string, LedConfigMode>(Resources.DisplayStrings.LightingModeOff, LedConfigMode.Disabled),
            new KeyValuePair<string, LedConfigMode>(Resources.DisplayStrings.LightingModeFixedColour, LedConfigMode.Solid),
            new KeyValuePair<string, LedConfigMode>(Resources.DisplayStrings.LightingModeHueRotation, LedConfigMode.ColourCycle)
        };

        /// <summary>
        /// Offers eight OLED display modes. Off, mapped to OledConfigMode.Disabled, is the last
        /// entry, not the first as in the lighting list. The deep click label maps to the member
        /// spelled DeepClickForceOuput, and the tilt angles label maps to AnglePov.
        /// </summary>
        public static List<KeyValuePair<string, OledConfigMode>> OledConfigModes = new List<KeyValuePair<string, OledConfigMode>>
        {
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeCustomMessage, OledConfigMode.CustomMessage),
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeDpiLevels, OledConfigMode.DpiLevelDisplay),
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeProfile, OledConfigMode.Profile),
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeDeepClickForces, OledConfigMode.DeepClickForceOuput),
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeTiltAngles, OledConfigMode.AnglePov),
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeCube, OledConfigMode.CubeVisual),
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeFirmwareVersion, OledConfigMode.FirmwareVersion),
            new KeyValuePair<string, OledConfigMode>(Resources.DisplayStrings.OledConfigModeOff, OledConfigMode.Disabled)
        };

        /// <summary>
        /// Turns a wait choice into a bool. The do-not-wait label is false and the wait label is
        /// true, so the default false means the action does not wait.
        /// </summary>
        public static List<KeyValuePair<string, bool>> OutputActionWaitOptions = new List<KeyValuePair<string, bool>>
        {
            new KeyValuePair<string, bool>(Resources.DisplayStrings.DoNotWaitForOutputActionLabel, false),
            new KeyValuePair<string, bool>(Resources.DisplayStrings.WaitForOutputActionLabel, true),
        };

        /// <summary>
        /// Offers the three output button states: tap, press and release. The labels come from the
        /// explanatory resource strings. Press and release reuse the ActiveState text keys but map
        /// to ButtonState, not to ActiveStateOption.
        /// </summary>
        public static List<KeyValuePair<string, ButtonState>> OutputButtonStates = new List<KeyValuePair<string, ButtonState>>
        {
            new KeyValuePair<string, ButtonState>(Resources.DisplayStrings.ButtonStateTapWithExplaination, ButtonState.Tap),
            new KeyValuePair<string, ButtonState>(Resources.DisplayStrings.ActiveStatePressWithExplaination, ButtonState.Press),
            new KeyValuePair<string, ButtonState>(Resources.DisplayStrings.ActiveStateReleaseWithExplaination, ButtonState.Release),
        };

        /// <summary>
        /// Uses a nullable bool to tell force-press kinds apart. The toggle-region label is false
        /// and the analog-range label is null. The list has no true entry, so a stored true has no
        /// label here.
        /// </summary>
        public static List<KeyValuePair<string, bool?>> ForcePressTypeOptions = new List<KeyValuePair<string, bool?>>
        {
            new KeyValuePair<string, bool?>(Resources.DisplayStrings.ForcePressTypeToggleRegion, false),
            new KeyValuePair<string, bool?>(Resources.DisplayStrings.ForcePressTypeAnalogRange, null),
        };

        /// <summary>
        /// Encodes the pivot comparison direction as a bool. The greater-than label is false and
        /// the less-than label is true.
        /// </summary>
        public static List<KeyValuePair<string, bool>> PivotDirectionOptions = new List<KeyValuePair<string, bool>>
        {
            new KeyValuePair<string, bool>(Resources.DisplayStrings.PivotDirectionGreaterThan, false),
            new KeyValuePair<string, bool>(Resources.DisplayStrings.PivotDirectionLessThan, true),
        };

        /// <summary>
        /// Encodes single versus repeat as a bool. The single label is false and the repeat label
        /// is true.
        /// </summary>
        public static List<KeyValuePair<string, bool>> RepeatOptions = new List<KeyValuePair<string, bool>>
        {
            new KeyValuePair<string, bool>(Resources.DisplayStrings.SingleLabel, false),
            new KeyValuePair<string, bool>(Resources.DisplayStrings.RepeatLabel, true),
        };

        /// <summary>
        /// Offers four scroll directions in the order down, up, left, right. That order is the
        /// order the options are shown in.
        /// </summary>
        public static List<KeyValuePair<string, ScrollDirection>> ScrollDirectionOptions = new List<KeyValuePair<string, ScrollDirection>>
        {
            new KeyValuePair<string, ScrollDirection>(Resources.DisplayStrings.ScrollDirectionDown, ScrollDirection.Down),
            new KeyValuePair<string, ScrollDirection>(Resources.DisplayStrings.ScrollDirectionUp, ScrollDirection.Up),
            new KeyValuePair<string, ScrollDirection>(Resources.DisplayStrings.ScrollDirectionLeft, ScrollDirection.Left),
            new KeyValuePair<string, ScrollDirection>(Resources.DisplayStrings.ScrollDirectionRight, ScrollDirection.Right),
        };

        /// <summary>
        /// Offers the scroll wheel directions back and forward, plus a Both value that covers
        /// either direction.
        /// </summary>
        public static List<KeyValuePair<string, ScrollWheelDirection>> ScrollWheelDirectionOptions = new List<KeyValuePair<string, ScrollWheelDirection>>
        {
            new KeyValuePair<string, ScrollWheelDirection>(Resources.DisplayStrings.ScrollWheelDirectionBack, ScrollWheelDirection.Back),
            new KeyValuePair<string, ScrollWheelDirection>(Resources.DisplayStrings.ScrollWheelDirectionForward, ScrollWheelDirection.Forward),
            new KeyValuePair<string, ScrollWheelDirection>(Resources.DisplayStrings.ScrollWheelDirectionBoth, ScrollWheelDirection.Both),
        };

        /// <summary>
        /// Offers All first, then the X directions negative before positive, then the Y directions
        /// positive before negative. Each label maps to the SurfaceDirection member it names.
        /// </summary>
        public static List<KeyValuePair<string, SurfaceDirection>> SurfaceDirectionOptions = new List<KeyValuePair<string, SurfaceDirection>>
        {
            new KeyValuePair<string, SurfaceDirection>(Resources.DisplayStrings.SurfaceDirectionAll, SurfaceDirection.All),
            new KeyValuePair<string, SurfaceDirection>(Resources.DisplayStrings.SurfaceDirectionXNegative, SurfaceDirection.XNegative),
            new KeyValuePair<string, SurfaceDirection>(Resources.DisplayStrings.SurfaceDirectionXPositive, SurfaceDirection.XPositive),
            new KeyValuePair<string, SurfaceDirection>(Resources.DisplayStrings.SurfaceDirectionYPositive, SurfaceDirection.YPositive),
            new KeyValuePair<string, SurfaceDirection>(Resources.DisplayStrings.SurfaceDirectionYNegative, SurfaceDirection.YNegative),
        };

        /// <summary>
        /// Encodes tilt direction as a bool. The drop-down label is false and the lift-up label is
        /// true.
        /// </summary>
        public static List<KeyValuePair<string, bool>> TiltDirectionOptions = new List<KeyValuePair<string, bool>>
        {
            new KeyValuePair<string, bool>(Resources.DisplayStrings.TiltDirectionDropDown, false),
            new KeyValuePair<string, bool>(Resources.DisplayStrings.TiltDirectionLiftUp, true),
        };

        /// <summary>
        /// Offers seconds before milliseconds. The chosen TimeUnit says how to read a time value
        /// entered beside it.
        /// </summary>
        public static List<KeyValuePair<string, TimeUnit>> TimeUnitOptions = new List<KeyValuePair<string, TimeUnit>>()
        {
            new KeyValuePair<string, TimeUnit>(Resources.DisplayStrings.TimeUnitSeconds, TimeUnit.Seconds),
            new KeyValuePair<string, TimeUnit>(Resources.DisplayStrings.TimeUnitMilliseconds, TimeUnit.Milliseconds),
        };

        /// <summary>
        /// Lists the six kinds of user input an action can start from. The values come from
        /// UiConstants.UserInputType, which belongs to the UI, not from ZMouseConfig.
        /// </summary>
        public static List<KeyValuePair<string, UiConstants.UserInputType>> UserInputActionTypes = new List<KeyValuePair<string, UiConstants.UserInputType>>
        {
            new KeyValuePair<string, UiConstants.UserInputType>(Resources.DisplayStrings.UserInputTypeMouseButton, UiConstants.UserInputType.MouseButton),
            new KeyValuePair<string, UiConstants.UserInputType>(Resources.DisplayStrings.UserInputTypeMouseMovement, UiConstants.UserInputType.MouseMovement),
            new KeyValuePair<string, UiConstants.UserInputType>(Resources.DisplayStrings.UserInputTypeScrollWheel, UiConstants.UserInputType.ScrollWheel),
            new KeyValuePair<string, UiConstants.UserInputType>(Resources.DisplayStrings.UserInputTypeForceClick, UiConstants.UserInputType.ForceClick),
            new KeyValuePair<string, UiConstants.UserInputType>(Resources.DisplayStrings.UserInputTypeTilt, UiConstants.UserInputType.Tilt),
            new KeyValuePair<string, UiConstants.UserInputType>(Resources.DisplayStrings.UserInputTypePivot, UiConstants.UserInputType.Pivot),
        };

        /// <summary>
        /// Offers GameDevice.None first and then Joystick. These are the only game device values
        /// that can be chosen from this list.
        /// </summary>
        public static List<KeyValuePair<string, GameDevice>> GameDeviceTypes = new List<KeyValuePair<string, GameDevice>>()
        {
            new KeyValuePair<string, GameDevice>(Resources.DisplayStrings.GameDeviceTypeNone, GameDevice.None),
            new KeyValuePair<string, GameDevice>(Resources.DisplayStrings.GameDeviceTypeJoystick, GameDevice.Joystick),
        };
    }
}
