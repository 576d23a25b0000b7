using System.Linq;

namespace BlfwkDotNet
{
    /// <summary>
    /// Properties that can be queried from the bootloader. Values match the native property identifiers.
    /// </summary>
    public enum BootloaderProperty : uint
    {
        /// <summary>
        /// Values are implicit and run from 0 upward, so inserting or reordering members shifts
        /// every later identifier passed to the native side.
        /// </summary>
        ListProperties,
        BootloaderVersion,
        AvailablePeripherals,
        FlashStartAddress,
        FlashSizeInBytes,
        FlashSectorSize,
        FlashBlockCount,
        AvailableCommands,
        CrcCheckStatus,
        /// <summary>
        /// Placeholders keep the following members at their fixed numeric values; removing them
        /// would renumber everything below.
        /// </summary>
        Reserved9,
        VerifyWrites,
        MaxPacketSize,
        ReservedRegions,
        Reserved13,
        RAMStartAddress,
        RAMSizeInBytes,
        SystemDeviceId,
        FlashSecurityState,
        UniqueDeviceId,
        FacSupport,
        FlashAccessSegmentSize,
        FlashAccessSegmentCount,
        FlashReadMargin,
        QspiInitStatus,
        TargetVersion,
        ExternalMemoryAttributes,
        ReliableUpdateStatus,
        /// <summary>
        /// 0xff sits apart from the sequential values, so a new property added after
        /// ReliableUpdateStatus must not collide with it.
        /// </summary>
        InvalidProperty = 0xff /* Just to make enum 32 bits even when an enum class not used*/
    };
}
