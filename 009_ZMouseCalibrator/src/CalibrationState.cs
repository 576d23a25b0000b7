/*
 * Names the stages of a calibration run, which progress events report alongside the percentage
 * done in the current stage.
 */
namespace ZMouseCalibrator
{
    public enum CalibrationState
    {
        WaitingForStabilisation,
        ConnectingToMouse,
        SavingForceCalibrationData,
        ErasingFactoryData,
        WaitingForResetAndReconnection,
        WritingAndVerifyingForceCalibrationData,
        CalibratingIMU,
        Complete
    }
}
