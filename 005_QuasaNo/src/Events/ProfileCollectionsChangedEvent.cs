/*
 * Prism event without payload, published when the profile collections change.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class ProfileCollectionsChangedEvent : PubSubEvent
    { }
}
