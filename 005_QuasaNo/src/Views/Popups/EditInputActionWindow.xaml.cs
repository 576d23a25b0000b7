/*
 * Code-behind for the popup that edits an action mapping. A new combo box selection is passed to
 * the mapping's command. A mouse press, or the Return key, moves keyboard focus onto the window
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuasaNo.Models;
using ZMouseUI.WpfInfrastructure;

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

        /// <summary>
        /// DataContext must be an ActionMapping or the cast throws. The selected value is cast to a
        /// nullable input type, so an empty selection sends null to the command.
        /// </summary>
        private void UserInputTypeComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ActionMapping)DataContext).ChangeInputActionTypeCommand.Execute((UiConstants.UserInputType?)UserInputTypeComboBox.SelectedValue);
        }

        private void MainWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Window window = (Window)sender;
            // Making the window the focused element takes focus away from whichever control held
            // it.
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
