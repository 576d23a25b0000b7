/*
 * Prism event that passes CalibrationProgressEventArgs to subscribers as calibration progress
 * changes.
 */
using Prism.Events;
using ZMouseCalibrator;

namespace QuasaNo.Events
{
    public class CalibrationProgressChangedEvent: PubSubEvent<CalibrationProgressEventArgs>
    { }
}
