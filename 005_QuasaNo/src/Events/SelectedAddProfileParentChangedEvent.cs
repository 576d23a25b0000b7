/*
 * Prism event without payload, published when the selected parent for a new profile changes.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class SelectedAddProfileParentChangedEvent : PubSubEvent
    { }
}
