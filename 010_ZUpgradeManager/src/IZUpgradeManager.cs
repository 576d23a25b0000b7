using System;
using System.Threading.Tasks;
using CaldeRel;

namespace ZUpgradeManager
{
    /// <summary>
    /// Define interface for Z mouse firmware upgraders
    /// </summary>
    public interface IZUpgradeManager
    {
        SecurityKeyService KeyService { get; set; }

        event EventHandler<FirmwareUpdateProgressEventArgs> FirmwareProgress;

        Task<UpgradeResult> UpgradeZMouse(string firmwareFilename, TimeSpan connectTimeout);
    }
}
