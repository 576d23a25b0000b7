/*
 * Prism event that carries the root ActionMapping whose deletion has been requested.
 */
using Prism.Events;
using QuasaNo.Models;

namespace QuasaNo.Events
{
    public class DeleteRootActionMappingRequestedEvent : PubSubEvent<ActionMapping>
    { }
}
