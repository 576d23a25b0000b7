using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for UpgradeProgressWindow.xaml
    /// </summary>
    public partial class UpgradeProgressWindow : Window
    {
        public UpgradeProgressWindow()
        {
            InitializeComponent();
        }
    }
}
