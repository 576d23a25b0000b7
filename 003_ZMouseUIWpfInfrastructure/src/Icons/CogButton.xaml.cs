using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZMouseUI.WpfInfrastructure.Icons
{
    /// <summary>
    /// Interaction logic for CogButton.xaml
    /// </summary>
    public partial class CogButton : UserControl
    {
        public CogButton()
        {
            InitializeComponent();

            // Setting the control as its own DataContext lets the XAML bind to CogColour, but it
            // replaces any DataContext the parent would have passed down.
            DataContext = this;
        }

        public SolidColorBrush CogColour
        {
            get { return (SolidColorBrush)GetValue(CogColourProperty); }
            set { SetValue(CogColourProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CogColour.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CogColourProperty =
            DependencyProperty.Register("CogColour", typeof(SolidColorBrush), typeof(CogButton), new PropertyMetadata(null));
    }
}
