// Test stand-ins for the few WindowsBase/PresentationCore types that the models of 003 and 005 use, so that
// those models compile into the net10.0 test projects of 003 and 005 (WPF does not run here). Written from
// those callers: the weak event managers subscribe directly, and a colour is its four bytes.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace System.Collections.Specialized
{
    public static class CollectionChangedEventManager
    {
        public static void AddHandler(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
        {
            if (source != null) source.CollectionChanged += new NotifyCollectionChangedEventHandler(handler);
        }

        public static void RemoveHandler(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
        {
            if (source != null) source.CollectionChanged -= new NotifyCollectionChangedEventHandler(handler);
        }
    }
}

namespace System.ComponentModel
{
    public static class PropertyChangedEventManager
    {
        private static readonly Dictionary<(INotifyPropertyChanged, Delegate, string), PropertyChangedEventHandler> Subscriptions =
            new Dictionary<(INotifyPropertyChanged, Delegate, string), PropertyChangedEventHandler>();

        public static void AddHandler(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            if (source == null) return;
            PropertyChangedEventHandler filtered = (sender, args) =>
            {
                if (string.IsNullOrEmpty(propertyName) || args.PropertyName == propertyName) handler(sender, args);
            };
            Subscriptions[(source, handler, propertyName)] = filtered;
            source.PropertyChanged += filtered;
        }

        public static void RemoveHandler(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            if (source != null && Subscriptions.Remove((source, handler, propertyName), out var filtered))
                source.PropertyChanged -= filtered;
        }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromRgb(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
    }

    public class SolidColorBrush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }
}
