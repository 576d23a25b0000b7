/*
 * Prism event without payload, published when a mouse is disconnected.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class MouseDisconnectedEvent : PubSubEvent
    { }
}
