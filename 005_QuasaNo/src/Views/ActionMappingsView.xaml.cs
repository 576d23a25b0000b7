using System.Windows.Controls;
using QuasaNo.ViewModels;

namespace QuasaNo.Views
{
    public partial class ActionMappingsView : UserControl
    {
        public ActionMappingsView(ActionMappingsViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.ConfirmRemoveOverridingMappingsInteractionRequest.Raised += MainWindow.ShowInteraction;
        }
    }
}
