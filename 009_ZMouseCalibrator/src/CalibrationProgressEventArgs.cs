using System;

namespace ZMouseCalibrator
{
    /// <summary>
    /// Contains percentage progress information about the current stage of calibration.
    /// </summary>
    public class CalibrationProgressEventArgs : EventArgs
    {
        internal CalibrationProgressEventArgs(int percentComplete, CalibrationState state)
        {
            this.PercentComplete = percentComplete;
            this.State = state;
        }

        /// <summary>
        /// The percentage progress of this stage 0 - 100
        /// </summary>
        public int PercentComplete { get; private set; }

        /// <summary>
        /// The state of the calibration - tells you which stage of calibration we are in.
        /// </summary>
        public CalibrationState State { get; private set; }
    }
}
