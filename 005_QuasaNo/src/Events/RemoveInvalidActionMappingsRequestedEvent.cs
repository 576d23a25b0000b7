/*
 * Prism event without payload, used to request removal of invalid action mappings.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class RemoveInvalidActionMappingsRequestedEvent : PubSubEvent
    { }
}
