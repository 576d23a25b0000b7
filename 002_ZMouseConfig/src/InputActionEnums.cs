namespace ZMouseConfig.InputActionEnums
{
    /// <summary>
    /// The type id byte that leads every input action. The names after the first on a value are the
    /// other names the parts use for the same input.
    /// </summary>
    public enum InputActionTypeId : byte
    {
        ButtonToggle = 0,
        Button = ButtonToggle,
        MouseLeftButton = ButtonToggle,
        ButtonStream = 1,
        KeyboardToggle = 2,
        KeyboardStream = 3,
        Scroll = 4,
        WheelStream = Scroll,
        Surface = 5,
        RelativeMousePointerMovement = Surface,
        MouseCoordinateToggle = Surface,
        SurfaceCombined = 6,
        MousePointerMovement = SurfaceCombined,
        MouseCombined = SurfaceCombined,
        SurfaceAbsoluteRange = 7,
        SurfaceAbsoluteRegionStream = 8,
        SurfaceAbsoluteRegionToggle = 9,
        ForceRange = 10,
        ForceRangeStream = ForceRange,
        ForceRegionStream = 11,
        ForceRegionToggle = 12,
        ForceSqueeze = ForceRegionToggle,
        ImuAngleRange = 13,
        NormalizedJoystickAngularMeasurement = ImuAngleRange,
        ImuAngleRangeStream = ImuAngleRange,
        ImuAngleRegionStream = 14,
        ZAngle = ImuAngleRegionStream,
        ImuAngleRegionToggle = 15,
        Angle = ImuAngleRegionToggle,
        AuxDeviceStream = 16,
        AuxControlStream = AuxDeviceStream,
        AuxDeviceToggle = 17,
        AuxControlToggle = AuxDeviceToggle,
        SystemEvent = 18,
        System = SystemEvent,
        SystemEventToggle = SystemEvent
    }

    /// <summary>
    /// When a toggle input is active: while the input is held (from its press), or from its
    /// release.
    /// </summary>
    public enum ActiveStateOption : byte
    {
        WhenInput = 0,
        Ascending = WhenInput,
        Descending = 1,
        Release = Descending
    }

    public enum EntryDirection : byte
    {
        Any = 0
    }

    public enum AngleAxis : byte
    {
        Roll = 0,
        TiltSides = Roll,
        LeftRight = Roll,
        X = Roll,
        Pitch = 1,
        ForwardsAndBackwards = Pitch,
        UpDown = Pitch,
        Y = Pitch,
        Yaw = 2
    }

    public enum SurfaceAxis : byte
    {
        X = 0,
        Y = 1
    }

    public enum SurfaceDirection : byte
    {
        All = 0,
        None = All,
        XPositive = 1,
        XNegative = 2,
        YPositive = 3,
        YNegative = 4,
        Down = YNegative,
        ForwardsAndBackwards = 5
    }

    public enum ScrollWheelDirection : byte
    {
        Both = 0,
        Neutral = Both,
        Forward = 1,
        Forwards = Forward,
        Up = Forward,
        Back = 2,
        Backwards = Back
    }

    /// <summary>
    /// MouseConnect and ProfileActivated are the names 005 reads the wake mapping under (its DPI,
    /// LED and display outputs).
    /// </summary>
    public enum SystemEventCode : byte
    {
        PowerOn = 0,
        WakeModeChanged = 2,
        MouseConnect = WakeModeChanged,
        ProfileActivated = WakeModeChanged,
        SleepModeChanged = 3
    }

    public enum ImuAngleType
    {
        LeftTilt,
        RightTilt,
        ForwardPitch,
        BackwardPitch,
        ClockwisePivot,
        AnticlockwisePivot,
        AnalogRoll,
        AnalogPitch,
        AnalogYaw,
        GunGrip,
        Laptop
    }
}
