using System.Windows.Media;
using Prism.Events;

namespace ZMouseUI.WpfInfrastructure.Events
{
    public class LogoColourChangedEvent : PubSubEvent<SolidColorBrush>
    { }
}
