/*
 * Key definition: a 16-bit HID page value plus a display name.
 */
namespace ZMouseConfig.SubTypes
{
    public interface IKeyCode
    {
        ushort HidPageValue { get; }
        string KeyName { get; }
        string ToString();
    }
}
