using System.Windows;
using System.Windows.Input;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for EditInputActionWindow.xaml
    /// </summary>
    public partial class EditInputActionWindow : Window
    {
        public EditInputActionWindow()
        {
            InitializeComponent();
        }

        private void MainWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Window window = (Window)sender;
            FocusManager.SetFocusedElement(window, window);
        }

        private void MainWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                var window = (Window)sender;
                FocusManager.SetFocusedElement(window, window);
            }

        }
    }
}
