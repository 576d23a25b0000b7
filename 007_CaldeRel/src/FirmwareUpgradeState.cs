/*
 * Phases of a firmware upgrade, reported through FirmwareUpdateProgressEventArgs.State.
 */
namespace CaldeRel
{
    public enum FirmwareUpgradeState
    {
        WaitingForBootloader,
        WaitingForUsbSettle,
        UpdatingFirmwareFlash
    }
}
