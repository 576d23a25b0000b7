/*
 * Code-behind for the profile menu; a button click briefly takes and drops mouse capture, and a
 * right-button press toggles the menu item's submenu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuasaNo.Controls
{
    public partial class ProfileMenu : UserControl
    {
        public ProfileMenu()
        {
            InitializeComponent();
        }

        private void ProfileContextMenuButtonClick(object sender, RoutedEventArgs e)
        {
            CaptureMouse();
            ReleaseMouseCapture();
        }

        private void UIElement_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs on the preview (tunnelling) right-button press and flips the submenu's open
            // state, so repeated right presses open and close it.
            MenuItem.IsSubmenuOpen = !MenuItem.IsSubmenuOpen;
        }
    }
}
