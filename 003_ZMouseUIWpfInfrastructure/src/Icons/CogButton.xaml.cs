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

            // Only the path binds to this control, so CogColour reaches the drawing while the
            // control's own DataContext stays inherited from its parent.
            Path.DataContext = this;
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
