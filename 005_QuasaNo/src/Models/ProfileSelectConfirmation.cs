/*
 * Confirmation models for dialogs with custom button labels. CustomButtonConfirmation defaults to
 * Yes and No, and ProfileSelectConfirmation switches these to OK and Cancel.
 * ProfileSelectConfirmation also carries the offered profiles with their accept flags, the
 * confirmed profiles and two import options.
 */
using System.Collections.ObjectModel;
using Prism.Interactivity.InteractionRequest;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Models
{
    public class CustomButtonConfirmation : Confirmation
    {
        public string DeclineButton { get; set; } = DisplayStrings.NoButton;

        public string ConfirmationButton { get; set; } = DisplayStrings.YesButton;
    }

    public class ProfileSelectConfirmation : CustomButtonConfirmation
    {
        /// <summary>
        /// The constructor body runs after the base property initialisers, so these labels replace
        /// the Yes and No defaults.
        /// </summary>
        public ProfileSelectConfirmation()
        {
            DeclineButton = DisplayStrings.CancelButton;
            ConfirmationButton = DisplayStrings.OKButton;
        }

        public ObservableCollection<ProfileAcceptPair> PossibleProfiles { get; set; } =
            new ObservableCollection<ProfileAcceptPair>();

        public ObservableCollection<Profile> ConfirmedProfiles { get; set; } 
            = new ObservableCollection<Profile>();

        public bool IsImporting { get; set; }

        public bool ShouldClearExistingMappings { get; set; }
    }
}
