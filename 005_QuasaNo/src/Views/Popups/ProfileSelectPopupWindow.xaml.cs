using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for ProfileSelectPopupWindow.xaml
    /// </summary>
    public partial class ProfileSelectPopupWindow : Window
    {
        public ProfileSelectPopupWindow()
        {
            InitializeComponent();
        }
    }
}
