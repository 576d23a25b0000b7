/*
 * Code-behind for the ActionMapping user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace QuasaNo.Controls
{
    public partial class ActionMapping : UserControl
    {
        public ActionMapping()
        {
            InitializeComponent();
        }
    }
}
