/*
 * Attached property that, when set true on a ScrollViewer, scrolls it to the end whenever its
 * content grows taller; setting it false unhooks the handler, and on any other element it has no
 * effect.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZMouseUI.WpfInfrastructure.AttachedBehaviours
{
    public static class AutoScrollHelper
    {
        public static readonly DependencyProperty AutoScrollProperty =
            DependencyProperty.RegisterAttached("AutoScroll", typeof(bool), typeof(AutoScrollHelper),
                new PropertyMetadata(false, AutoScrollPropertyChanged));

        public static void AutoScrollPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var scrollViewer = obj as ScrollViewer;
            if (scrollViewer == null) return;
            if ((bool) args.NewValue)
            {
                scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
            else
            {
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
        }

        private static void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only scroll to bottom if its a result of extent change,
            // i.e new items added to dataSource.
            if (e.ExtentHeightChange > 0)
            {
                (sender as ScrollViewer)?.ScrollToEnd();
            }
        }

        /// <summary>
        /// Static accessors that let XAML use the attached AutoScroll syntax on any element.
        /// </summary>
        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollProperty);
        }

        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }
    }
}
