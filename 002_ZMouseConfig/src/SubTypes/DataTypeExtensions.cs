/*
 * Treats two data types as compatible when either is Any or both are equal.
 */
namespace ZMouseConfig.SubTypes
{
    public static class DataTypeExtensions
    {
        public static bool IsCompatible(this DataType value, DataType other)
        {
            return (value == DataType.Any) || (other == DataType.Any) || (value == other);
        }
    }
}
