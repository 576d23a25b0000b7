// Stand-in for TormeVex.Common.DeviceRegistryService.StatusCodes (not served): the enums that
// 004, 005 and 010 pass to the device service, with only the members used.
namespace TormeVex.Common.DeviceRegistryService.StatusCodes
{
    public enum DeviceTypeEnum
    {
        Mouse,
        TelbedexOne
    }

    public enum PlatformTypeEnum
    {
        Windows
    }

    public enum ReleaseChannelEnum
    {
        Public,
        Release,
        Beta,
        Alpha
    }
}
