using System.Windows.Controls;
using QuasaNo.ViewModels;

namespace QuasaNo.Views
{
    public partial class ProfileConfigurationView : UserControl
    {
        public ProfileConfigurationView(ProfileConfigurationViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.ConfirmRemoveOverridingMappingsInteractionRequest.Raised += MainWindow.ShowInteraction;
        }
    }
}
