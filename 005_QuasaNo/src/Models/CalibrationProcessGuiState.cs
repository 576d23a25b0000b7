/*
 * Lists the stages a calibration process can show in the interface.
 */
namespace QuasaNo.Models
{
    public enum CalibrationProcessGuiState
    {
        Start,
        Prepare,
        InProgress,
        Complete,
        Idle
    }
}
