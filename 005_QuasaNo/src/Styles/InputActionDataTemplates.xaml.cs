using System.Windows;
using System.Windows.Controls;
using QuasaNo.Models;
using QuasaNo.ViewModels;
using ZMouseConfigPCL.Types.ActionData;
using ZMouseConfigPCL.Types.EnumTypes;
using ZMouseUI.WpfInfrastructure.ViewModels;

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
