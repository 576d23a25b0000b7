/*
 * Prism event that passes FirmwareUpdateProgressEventArgs to subscribers during a firmware update.
 */
using Prism.Events;
using CaldeRel;

namespace QuasaNo.Events
{
    public class FirmwareProgressChangedEvent: PubSubEvent<FirmwareUpdateProgressEventArgs>
    { }
}
