namespace ZMouseCalibrator
{
    public enum CalibrationState
    {
        WaitingForStabalisation,
        ConnectingToMouse,
        SavingForceCalibrationData,
        ErasingFactoryData,
        WaitingForResetAndReconnection,
        WritingAndVerifyingForceCalibrationData,
        CalibratingIMU,
        Complete
    }
}
