using Prism.Events;
using ZMouseUI.WpfInfrastructure.Models;

namespace ZMouseUI.WpfInfrastructure.Events
{
    public class NavigationRequestedEvent : PubSubEvent<NavigationRequest>
    { }
}
