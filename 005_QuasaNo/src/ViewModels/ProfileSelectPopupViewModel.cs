/*
 * Runs a popup where the user ticks which profiles to accept, working on a
 * ProfileSelectConfirmation passed in through Notification and writing the chosen profiles and
 * flags back into it before calling FinishInteraction. The select-all flag and the per-profile
 * ticks stay in step both ways: setting AreAllSelected writes every pair, and any change to a
 * pair's Accepted recomputes it. Accept is enabled only while some profile is ticked, and when
 * importing it may ask a follow-up question before finishing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using QuasaNo.Models;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.ViewModels
{
    public class ProfileSelectPopupViewModel : BindableBase, IInteractionRequestAware
    {
        private bool _areAllSelected;
        private ProfileSelectConfirmation _profileSelectConfirmation;
        public InteractionRequest<Confirmation> CustomButtonConfirmationInteractionRequest { get; }

        public ProfileSelectPopupViewModel()
        {
            // ObservesCanExecute re-queries AreAnySelected whenever that property raises a change,
            // which OnAcceptedChanged does after every tick change.
            AcceptCommand = new DelegateCommand(Accept).ObservesCanExecute(a => AreAnySelected);
            CancelCommand = new DelegateCommand(Cancel);
            CustomButtonConfirmationInteractionRequest = new InteractionRequest<Confirmation>();
        }

        public DelegateCommand AcceptCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        public bool AreAllSelected
        {
            get => _areAllSelected;
            set
            {
                SetProperty(ref _areAllSelected, value);
                // Each write fires OnAcceptedChanged, which recomputes the flag from the pairs.
                foreach (var profileAcceptPair in _profileSelectConfirmation.PossibleProfiles)
                {
                    profileAcceptPair.Accepted = value;
                }
            }
        }

        /// <summary>
        /// False before any confirmation is set and also for an empty list.
        /// </summary>
        public bool AreAnySelected => _profileSelectConfirmation?.PossibleProfiles.Any(pap => pap.Accepted) ?? false;

        public INotification Notification
        {
            get => _profileSelectConfirmation;

            set
            {
                // Other notification types are ignored, and the previous confirmation stays in
                // place.
                if (!(value is ProfileSelectConfirmation notification)) return;
                _profileSelectConfirmation = notification;
                foreach (var pair in _profileSelectConfirmation.PossibleProfiles)
                {
                    // PropertyChangedEventManager subscribes weakly, so the pairs do not keep this
                    // view model alive.
                    PropertyChangedEventManager.AddHandler(pair, OnAcceptedChanged, nameof(ProfileAcceptPair.Accepted));
                }

                // Import starts with every profile ticked; otherwise all start unticked.
                AreAllSelected = _profileSelectConfirmation.IsImporting;
                OnPropertyChanged(nameof(Notification));
            }
        }

        private void OnAcceptedChanged(object sender, EventArgs e)
        {
            // Writes the field, not the property, so the value is not pushed back onto the pairs;
            // with three ticked pairs, unticking one makes this false while the other two stay
            // ticked.
            _areAllSelected = _profileSelectConfirmation.PossibleProfiles.All(pap => pap.Accepted);
            OnPropertyChanged(nameof(AreAllSelected));
            OnPropertyChanged(nameof(AreAnySelected));
        }

        public Action FinishInteraction { get; set; }

        private void Cancel()
        {
            // Cancelling clears every tick and reports the interaction as not confirmed.
            AreAllSelected = false;
            _profileSelectConfirmation.Confirmed = false;
            FinishInteraction();
        }

        private void Accept()
        {
            // Rebuilt from scratch on each accept, keeping only the ticked pairs.
            _profileSelectConfirmation.ConfirmedProfiles.Clear();
            _profileSelectConfirmation.ConfirmedProfiles.AddRange(_profileSelectConfirmation.PossibleProfiles
                .Where(p => p.Accepted)
                .Select(p => p.Profile)
                .ToList());

            // For a full import the dialog's confirm button means clear existing mappings and
            // decline means merge; either answer still confirms and finishes.
            if (AreAllSelected && _profileSelectConfirmation.IsImporting)
            {
                CustomButtonConfirmationInteractionRequest.Raise(new CustomButtonConfirmation()
                {
                    Title = string.Empty,
                    Content = DisplayStrings.MergeMappingsOrClearExistingWarning,
                    DeclineButton = DisplayStrings.MergeMappingsButton,
                    ConfirmationButton = DisplayStrings.ClearCurrentAndImportButton,
                },
                confirmed =>
                {
                    if (confirmed.Confirmed)
                    {
                        _profileSelectConfirmation.ShouldClearExistingMappings = true;
                    }

                    _profileSelectConfirmation.Confirmed = true;
                    AreAllSelected = false;
                    FinishInteraction();
                });
                return;
            }

            // A partial import that includes the root profile needs consent; declining leaves the
            // popup open so the selection can be changed.
            if (_profileSelectConfirmation.ConfirmedProfiles.Any(p => p.IsRootProfile) && _profileSelectConfirmation.IsImporting)
            {
                CustomButtonConfirmationInteractionRequest.Raise(new CustomButtonConfirmation()
                {
                    Title = string.Empty,
                    Content = DisplayStrings.ProfileWillOverwriteGlobalProfileWarning
                },
                confirmed =>
                {
                    if (confirmed.Confirmed)
                    {
                        _profileSelectConfirmation.Confirmed = true;
                        AreAllSelected = false;
                        FinishInteraction();
                    }
                });
                return;
            }

            _profileSelectConfirmation.Confirmed = true;
            AreAllSelected = false;
            FinishInteraction();
        }
    }
}
