/*
 * Prism event that publishes a double holding the memory used on the mouse.
 */
using Prism.Events;

namespace QuasaNo.Events
{
    public class MemoryUsedOnMouseChangedEvent : PubSubEvent<double>
    { }
}
