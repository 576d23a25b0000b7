/*
 * Prism event that carries a Notification to be shown through an interaction request.
 */
using Prism.Events;
using Prism.Interactivity.InteractionRequest;

namespace QuasaNo.Events
{
    public class MessageNotificationInteractionRequestedEvent : PubSubEvent<Notification>
    { }
}
