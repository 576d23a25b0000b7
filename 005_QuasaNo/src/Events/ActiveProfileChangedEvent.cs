/*
 * Prism event without payload, published when the active profile changes.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class ActiveProfileChangedEvent : PubSubEvent
    { }
}
