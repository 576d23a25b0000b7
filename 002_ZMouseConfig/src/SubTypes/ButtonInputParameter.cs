/*
 * Byte-backed button ids numbered 0 to 12. MaxButtonValue repeats the value 12, so None follows it
 * as 13.
 */
namespace ZMouseConfig.SubTypes
{
    public enum ButtonInputParameter : byte
    {
        Left,
        Right,
        Middle,
        ThumbBottom,
        ThumbTop,
        EdgeFront,
        EdgeRear,
        FingertipLeft,
        FingertipRight,
        TriggerLeftPush,
        TriggerLeftPull,
        TriggerRightPush,
        TriggerRightPull,
        MaxButtonValue = TriggerRightPull,
        None
    }
}
