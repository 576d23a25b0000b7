/*
 * Keeps two columns of the OLED flash layout in balance. The custom message grid's Loaded and
 * IsVisibleChanged handlers both call RecalculateColumnWidths with its current visibility. That
 * method gives the star width to the message column when the grid is shown and to the wait-options
 * column when it is hidden.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Controls;

namespace QuasaNo.Controls.CompositeOutputActions
{
    public partial class OledScreenAndLogoBacklightCompositeOutputAction : UserControl
    {
        public OledScreenAndLogoBacklightCompositeOutputAction()
        {
            InitializeComponent();
        }

        private void UIElement_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RecalculateColumnWidths((bool)e.NewValue);
        }

        /// <summary>
        /// The first Grid found under TemplateContentControl must have columns named
        /// OledFlashMessageColumn and OledFlashWaitOptionsColumn. Exactly one column takes star
        /// width and the other sizes to its content.
        /// </summary>
        private void RecalculateColumnWidths(bool isCustomMessageVisible)
        {
            var grid = TemplateContentControl.FindVisualChildren<Grid>().First();
            var flashMessageColumnDefinition = grid.ColumnDefinitions.First(cd => cd.Name == "OledFlashMessageColumn");
            var optionsColumnDefinition = grid.ColumnDefinitions.First(cd => cd.Name == "OledFlashWaitOptionsColumn");

            if (isCustomMessageVisible)
            {
                flashMessageColumnDefinition.Width = new GridLength(1, GridUnitType.Star);
                optionsColumnDefinition.Width = GridLength.Auto;
            }
            else
            {
                flashMessageColumnDefinition.Width = GridLength.Auto;
                optionsColumnDefinition.Width = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Loaded also runs the calculation because IsVisibleChanged only fires on a change, so a
        /// grid that starts visible would otherwise keep the widths set in markup.
        /// </summary>
        private void CustomMessageGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            RecalculateColumnWidths(((Grid)sender).IsVisible);
        }
    }
}
