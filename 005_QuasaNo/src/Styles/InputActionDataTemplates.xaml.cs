/*
 * Code-behind that loads the InputActionDataTemplates markup through InitializeComponent when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using QuasaNo.Models;
using QuasaNo.ViewModels;

namespace QuasaNo.Styles
{
    public partial class InputActionDataTemplates
    {
        public InputActionDataTemplates()
        {
            InitializeComponent();
        }
    }
}
