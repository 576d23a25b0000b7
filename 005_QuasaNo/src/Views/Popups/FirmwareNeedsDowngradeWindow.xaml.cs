using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for FirmwareNeedsDowngradeWindow.xaml
    /// </summary>
    public partial class FirmwareNeedsDowngradeWindow : Window
    {
        public FirmwareNeedsDowngradeWindow()
        {
            InitializeComponent();
        }
    }
}
