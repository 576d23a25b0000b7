/*
 * Names the outcomes of a calibration attempt as fixed integer codes, so each result keeps its
 * meaning when stored or passed on as a number.
 */
namespace ZMouseCalibrator
{
    /// <summary>
    /// Shows the result of attempting to calibrate mice.
    /// </summary>
    public enum CalibrationResult
    {
        Success = 0,

        /// <summary>
        /// Failure codes run from 100 to 110, apart from zero for success.
        /// </summary>
        FailedToConnectToMouse = 100,
        MouseNeverReconnectedAfterReset = 101,
        FailedToWriteAndVerifyForceData = 102,
        MoreThanOneMouseDetected = 103,
        FailedToGetCpuId = 104,
        FailedToCheckCalibrationData = 105,
        FailedToWriteForceDataToFile = 106,
        FailedToResetFactoryChangeableArea = 107,
        FailedToResetMouse = 108,
        DifferentMouseConnectedAfterReset = 109,
        FailedCalibrateImu = 110
    }
}
