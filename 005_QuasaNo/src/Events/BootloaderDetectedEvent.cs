/*
 * Prism event without payload, published when a bootloader is detected.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class BootloaderDetectedEvent : PubSubEvent
    { }
}
