using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for CheckForDriverUpdateWindow.xaml
    /// </summary>
    public partial class CheckForDriverUpdateWindow : Window
    {
        public CheckForDriverUpdateWindow()
        {
            InitializeComponent();
        }
    }
}
