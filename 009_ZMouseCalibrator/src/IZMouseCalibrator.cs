using System;
using System.Threading.Tasks;
using ZMouseApi;

namespace ZMouseCalibrator
{
    public interface IZMouseCalibrator
    {
        /// <summary>
        /// Perform a calibration on the connected mouse.
        /// </summary>
        /// <returns>The calibration result</returns>
        Task<CalibrationResult> DoCalibration();

        /// <summary>
        /// Fired on the progress of the calibration.
        /// </summary>
        event EventHandler<CalibrationProgressEventArgs> CalibrationProgress;

        /// <summary>
        /// Checks for a backup; if the backup is for the supplied mouse, it will write the data to the mouse.
        /// </summary>
        /// <param name="mouse">The mouse to check and write backups for</param>
        Task CheckForBackUpFCalAndWrite(ZeeMouseInstance mouse);
    }
}
