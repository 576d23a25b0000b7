using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for MemoryExceededWindow.xaml
    /// </summary>
    public partial class MemoryExceededWindow : Window
    {
        public MemoryExceededWindow()
        {
            InitializeComponent();
        }
    }
}
