using Prism.Events;

namespace ZMouseUI.WpfInfrastructure.Events
{
    public class ConfigurationChangedEvent : PubSubEvent
    { }
}
