using System.Windows;
using System.Windows.Controls;

namespace ZMouseUI.WpfInfrastructure.Icons
{
    public partial class HamburgerMenu : UserControl
    {
        public HamburgerMenu()
        {
            InitializeComponent();

            // Only the path binds to this control, so LineThickness reaches the drawing while the
            // control's own DataContext stays inherited from its parent.
            Path.DataContext = this;
        }

        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LineThickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LineThicknessProperty =
            DependencyProperty.Register("LineThickness", typeof(double), typeof(HamburgerMenu), new PropertyMetadata(0d));
    }
}
