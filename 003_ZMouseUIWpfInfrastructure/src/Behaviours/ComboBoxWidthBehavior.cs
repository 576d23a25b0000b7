/*
 * Widens a ComboBox after it loads so its width fits the widest item. It opens the drop-down
 * through the automation ExpandCollapse pattern so item containers are generated, then waits on
 * both DropDownOpened and the generator's StatusChanged until the list is open and containers
 * exist. It measures every generated item, sets Width, unhooks itself and closes the list again.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace ZMouseUI.WpfInfrastructure.Behaviours
{
    public class ComboBoxWidthBehavior : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The box's own width before the widest item is added; e.g. 30 plus an item width of
            // 120 gives Width 150.
            var desiredWidth = AssociatedObject.DesiredSize.Width;
            var comboBoxAutomationPeer = new ComboBoxAutomationPeer(AssociatedObject);
            var expandCollapseProvider =
                comboBoxAutomationPeer.GetPattern(PatternInterface.ExpandCollapse) as IExpandCollapseProvider;
            if (expandCollapseProvider == null)
            {
                return;
            }
            // A one-element array lets the lambda refer to itself so it can unsubscribe from both
            // events after its first complete run.
            var handler = new EventHandler[1];
            handler[0] =
                (a, d) =>
                {
                    if (
                        !AssociatedObject.IsDropDownOpen ||
                        AssociatedObject.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        return;
                    }
                    double maxContainerWidth = 0;
                    foreach (var item in AssociatedObject.Items)
                    {
                        var container = AssociatedObject.ItemContainerGenerator.ContainerFromItem(item) as ComboBoxItem;
                        if (container == null)
                        {
                            continue;
                        }
                        // Measuring with infinite space yields each item's natural width,
                        // unconstrained by the box's current width.
                        container.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        if (container.DesiredSize.Width > maxContainerWidth)
                        {
                            maxContainerWidth = container.DesiredSize.Width;
                        }
                    }
                    AssociatedObject.Width = desiredWidth + maxContainerWidth;
                    AssociatedObject.ItemContainerGenerator.StatusChanged -= handler[0];
                    AssociatedObject.DropDownOpened -= handler[0];
                    expandCollapseProvider.Collapse();
                };
            AssociatedObject.ItemContainerGenerator.StatusChanged += handler[0];
            AssociatedObject.DropDownOpened += handler[0];
            expandCollapseProvider.Expand();
        }
    }
}
