/*
 * Byte endpoint kinds: 0 means None, 1 Trigger and 2 Cancel.
 */
namespace ZMouseConfig.SubTypes
{
    public enum OutputSequenceEndpointType : byte
    {
        None = 0,
        Trigger = 1,
        Cancel = 2
    }
}
