/*
 * Byte-backed value kinds numbered 0 to 8, with Any last. None and Toggle name the Trigger kind, which carries no data.
 */
namespace ZMouseConfig.SubTypes
{
    public enum DataType : byte
    {
        Trigger,
        None = Trigger,
        Toggle = Trigger,
        OneCount,
        TwoCount,
        OneRange,
        TwoRange,
        OneBool,
        TwoBool,
        OneRangeAndRangeInstance,
        Any
    }
}
