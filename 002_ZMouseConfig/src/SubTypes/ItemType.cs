/*
 * Byte item tags that start at 1, so 0 is not a defined tag.
 */
namespace ZMouseConfig.SubTypes
{
    public enum ItemType : byte
    {
        Group = 1,
        ActionMapping = 2,
        OutputAction = 3
    }
}
