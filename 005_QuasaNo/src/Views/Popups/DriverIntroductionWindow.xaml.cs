using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for DriverIntroductionWindow.xaml
    /// </summary>
    public partial class DriverIntroductionWindow : Window
    {
        public DriverIntroductionWindow()
        {
            InitializeComponent();
        }
    }
}
