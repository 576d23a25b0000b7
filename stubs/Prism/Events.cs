// Stand-in for Prism.Events (Prism is not served here), written from the calls in 003 and 005:
// GetEvent<T>() hands back one event per type, Subscribe/Publish call the subscribers in order.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> _subscribers = new List<Delegate>();

        protected void InternalSubscribe(Delegate action)
        {
            // Subscribers are held by strong reference and can never be removed; Prism keeps them
            // weakly by default and returns a SubscriptionToken for unsubscribing.
            lock (_subscribers) _subscribers.Add(action);
        }

        protected Delegate[] Subscribers()
        {
            lock (_subscribers) return _subscribers.ToArray();
        }
    }

    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action) => InternalSubscribe(action);

        public void Publish()
        {
            foreach (Action action in Subscribers()) action();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => InternalSubscribe(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in Subscribers()) action(payload);
        }
    }
}
