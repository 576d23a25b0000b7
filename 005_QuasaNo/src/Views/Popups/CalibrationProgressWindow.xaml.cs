using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for CalibrationProgressWindow.xaml
    /// </summary>
    public partial class CalibrationProgressWindow : Window
    {
        public CalibrationProgressWindow()
        {
            InitializeComponent();
        }
    }
}
