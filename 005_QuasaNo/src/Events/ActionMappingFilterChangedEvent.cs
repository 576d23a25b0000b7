/*
 * Prism event that publishes an ActionMappingFilter to subscribers when the filter changes.
 */
using Prism.Events;
using QuasaNo.Models;

namespace QuasaNo.Events
{
    public class ActionMappingFilterChangedEvent : PubSubEvent<ActionMappingFilter>
    { }
}
