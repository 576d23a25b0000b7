/*
 * Prism event without payload, published when the selected profile changes.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class SelectedProfileChangedEvent : PubSubEvent
    { }
}
