using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for NewDriverReleaseWindow.xaml
    /// </summary>
    public partial class NewDriverReleaseWindow : Window
    {
        public NewDriverReleaseWindow()
        {
            InitializeComponent();
        }
    }
}
