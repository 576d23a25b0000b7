/*
 * Byte-backed value kinds numbered 0 to 8, with Any last.
 */
namespace ZMouseConfig.SubTypes
{
    public enum DataType : byte
    {
        Trigger,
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
