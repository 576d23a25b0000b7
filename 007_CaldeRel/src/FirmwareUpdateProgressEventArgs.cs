/*
 * One progress report for FirmwareProgress; State keeps its UpdatingFirmwareFlash default because
 * DoFlashFirmwareFile never sets it.
 */
using System;

namespace CaldeRel
{
    public class FirmwareUpdateProgressEventArgs : EventArgs
    {
        public FirmwareUpgradeState State { get; set; } = FirmwareUpgradeState.UpdatingFirmwareFlash;
        public int Percentage { get; set; } = 0;
        public int SegmentIndex { get; set; } = 0;
        public int SegmentCount { get; set; } = 0;
    }
}
