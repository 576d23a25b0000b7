/*
 * Code-behind for the keyboard-and-media composite output action control; it only loads its XAML
 * markup.
 */
using System.Windows.Controls;

namespace QuasaNo.Controls.CompositeOutputActions
{
    public partial class KeyboardAndMediaCompositeOutputAction : UserControl
    {
        public KeyboardAndMediaCompositeOutputAction()
        {
            InitializeComponent();
        }
    }
}
