using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for NewFirmwareReleaseWindow.xaml
    /// </summary>
    public partial class NewFirmwareReleaseWindow : Window
    {
        public NewFirmwareReleaseWindow()
        {
            InitializeComponent();
        }
    }
}
