/*
 * Prism event without payload, published when a mouse is connected.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class MouseConnectedEvent : PubSubEvent
    { }
}
