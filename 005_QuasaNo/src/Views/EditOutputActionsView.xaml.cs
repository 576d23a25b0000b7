using System.Windows.Controls;
using QuasaNo.ViewModels;

namespace QuasaNo.Views
{
    public partial class EditOutputActionsView : UserControl
    {
        public EditOutputActionsView(EditOutputActionsViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.ConfirmInvalidOutputActionInteractionRequest.Raised += MainWindow.ShowInteraction;
        }
    }
}
