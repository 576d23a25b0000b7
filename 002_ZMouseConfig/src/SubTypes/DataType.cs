/*
 * Byte-backed value kinds numbered 0 to 8, with Any last. None, Toggle and Digital name the Trigger kind, which carries no data; Analog is OneRangeAndRangeInstance (the force and angle ranges) and Jsr is OneCount (the wheel's counts).
 */
namespace ZMouseConfig.SubTypes
{
    public enum DataType : byte
    {
        Trigger,
        None = Trigger,
        Toggle = Trigger,
        Digital = Trigger,
        OneCount,
        Jsr = OneCount,
        TwoCount,
        OneRange,
        TwoRange,
        OneBool,
        TwoBool,
        OneRangeAndRangeInstance,
        Analog = OneRangeAndRangeInstance,
        Any
    }
}
