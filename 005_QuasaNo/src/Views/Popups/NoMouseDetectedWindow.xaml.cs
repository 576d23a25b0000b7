using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for NoMouseDetectedWindow.xaml
    /// </summary>
    public partial class NoMouseDetectedWindow : Window
    {
        public NoMouseDetectedWindow()
        {
            InitializeComponent();
        }
    }
}
