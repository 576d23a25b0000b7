// Test-only stand-ins for WindowsBase's CollectionChangedEventManager and PropertyChangedEventManager (WPF does
// not run on net10.0 here), written from 003's and 005's calls: they hook the handler directly (not weakly).
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Collections.Specialized
{
    public static class CollectionChangedEventManager
    {
        public static void AddHandler(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
            => source.CollectionChanged += new NotifyCollectionChangedEventHandler(handler);

        public static void RemoveHandler(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
            => source.CollectionChanged -= new NotifyCollectionChangedEventHandler(handler);
    }
}

namespace System.ComponentModel
{
    public static class PropertyChangedEventManager
    {
        private static readonly Dictionary<(object, Delegate, string), PropertyChangedEventHandler> Hooks =
            new Dictionary<(object, Delegate, string), PropertyChangedEventHandler>();

        // An empty property name means every property, as in WPF.
        public static void AddHandler(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            PropertyChangedEventHandler hook = (s, e) =>
            {
                if (string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName) handler(s, e);
            };
            lock (Hooks) Hooks[(source, handler, propertyName)] = hook;
            source.PropertyChanged += hook;
        }

        public static void RemoveHandler(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            lock (Hooks)
            {
                if (Hooks.Remove((source, handler, propertyName), out var hook)) source.PropertyChanged -= hook;
            }
        }
    }
}
