using System.ComponentModel;
using System.Windows;

namespace QuasaNo.Views.Popups
{
    /// <summary>
    /// Interaction logic for DebugOutputWindow.xaml: the mouse's debug text; closing only hides it,
    /// since the window service keeps this one instance.
    /// </summary>
    public partial class DebugOutputWindow : Window
    {
        public DebugOutputWindow()
        {
            InitializeComponent();
        }

        public void AppendText(string text)
        {
            Dispatcher.Invoke(() =>
            {
                OutputTextBox.AppendText(text);
                OutputTextBox.ScrollToEnd();
            });
        }

        public void ClearText()
        {
            Dispatcher.Invoke(() => OutputTextBox.Clear());
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
