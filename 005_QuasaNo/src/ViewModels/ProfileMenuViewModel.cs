/*
 * Backs the profile context menu, where an Open command remembers the clicked profile and shows
 * one name-entry popup, and the matching string command then applies the entered name to that
 * remembered profile through IProfileService. LastClickedProfile is the state shared between the
 * two steps, so an Open command has to run before AddSubProfile, RenameProfile or
 * DuplicateProfile. Each change to the tree is followed by UpdateProfileJumpIds and, for add,
 * duplicate and delete, a change of selected profile. Deletion waits for a confirmation dialog
 * raised on MainWindowViewModel, then saves the user configuration, logging and publishing a
 * notification if the save throws.
 */
using System;
using System.Linq;
using System.Reflection;
using log4net;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using QuasaNo.Events;
using QuasaNo.Models;
using QuasaNo.Services;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.ViewModels
{
    public class ProfileMenuViewModel : BindableBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IProfileService _profileService;
        private readonly IConfigurationService _configurationService;
        private readonly IEventAggregator _eventAggregator;
        private bool _isAddSubProfilePopupOpen;
        private bool _isDuplicateProfilePopupOpen;
        private bool _isRenameProfilePopupOpen;
        /// <summary>
        /// Set only by the Open methods and read later by the name commands, which act on it as the
        /// target or parent.
        /// </summary>
        private Profile _lastClickedProfile;
        /// <summary>
        /// Not injected; it has to be assigned before DeleteProfileCommand runs, because
        /// DeleteProfile raises its confirmation through it.
        /// </summary>
        private MainWindowViewModel _mainWindowViewModel;

        public bool IsAddSubProfilePopupOpen
        {
            get => _isAddSubProfilePopupOpen;
            set { SetProperty(ref _isAddSubProfilePopupOpen, value); }
        }

        public bool IsRenameProfilePopupOpen
        {
            get => _isRenameProfilePopupOpen;
            set { SetProperty(ref _isRenameProfilePopupOpen, value); }
        }

        public bool IsDuplicateProfilePopupOpen
        {
            get => _isDuplicateProfilePopupOpen;
            set { SetProperty(ref _isDuplicateProfilePopupOpen, value); }
        }

        public MainWindowViewModel MainWindowViewModel
        {
            get => _mainWindowViewModel;
            set => SetProperty(ref _mainWindowViewModel, value);
        }

        public Profile LastClickedProfile
        {
            get => _lastClickedProfile;
            set { SetProperty(ref _lastClickedProfile, value); }
        }

        public DelegateCommand<string> AddSubProfileCommand { get; }
        public DelegateCommand<string> RenameProfileCommand { get; }
        public DelegateCommand<string> DuplicateProfileCommand { get; }
        public DelegateCommand<Profile> DeleteProfileCommand { get; }
        public DelegateCommand<Profile> OpenAddSubProfilePopupCommand { get; }
        public DelegateCommand<Profile> OpenRenameProfilePopupCommand { get; }
        public DelegateCommand<Profile> OpenDuplicateProfilePopupCommand { get; }

        public ProfileMenuViewModel(IProfileService profileService, IConfigurationService configurationService, IEventAggregator eventAggregator)
        {
            _profileService = profileService;
            _configurationService = configurationService;
            _eventAggregator = eventAggregator;

            AddSubProfileCommand = new DelegateCommand<string>(AddSubProfile);
            RenameProfileCommand = new DelegateCommand<string>(RenameProfile);
            DuplicateProfileCommand = new DelegateCommand<string>(DuplicateProfile);
            DeleteProfileCommand = new DelegateCommand<Profile>(DeleteProfile);
            OpenAddSubProfilePopupCommand = new DelegateCommand<Profile>(OpenAddSubProfilePopup);
            OpenRenameProfilePopupCommand = new DelegateCommand<Profile>(OpenRenameProfilePopup);
            OpenDuplicateProfilePopupCommand = new DelegateCommand<Profile>(OpenDuplicateProfilePopup);
        }

        /// <summary>
        /// Each Open method sets its own flag true and the other two false, so at most one of the
        /// three popups is open at once.
        /// </summary>
        private void OpenAddSubProfilePopup(Profile profile)
        {
            IsAddSubProfilePopupOpen = true;
            IsRenameProfilePopupOpen = false;
            IsDuplicateProfilePopupOpen = false;
            LastClickedProfile = profile;
        }

        private void OpenRenameProfilePopup(Profile profile)
        {
            IsRenameProfilePopupOpen = true;
            IsAddSubProfilePopupOpen = false;
            IsDuplicateProfilePopupOpen = false;
            LastClickedProfile = profile;
        }

        private void OpenDuplicateProfilePopup(Profile profile)
        {
            IsDuplicateProfilePopupOpen = true;
            IsRenameProfilePopupOpen = false;
            IsAddSubProfilePopupOpen = false;
            LastClickedProfile = profile;
        }

        /// <summary>
        /// The name is checked with the parent as context; on an invalid name it returns early,
        /// leaving the popup open and the name unchanged.
        /// </summary>
        private void RenameProfile(string name)
        {
            var parentProfile = _profileService.GetParentProfile(LastClickedProfile);
            if (!_profileService.IsValidProfileName(name, parentProfile)) return;

            LastClickedProfile.Name = name;

            IsRenameProfilePopupOpen = false;

            _profileService.UpdateProfileJumpIds();

            OnPropertyChanged("SubProfiles");
        }

        private void DeleteProfile(Profile profile)
        {
            // Nothing is removed here; all of the deletion happens in the callback, and only after
            // the user confirms.
            MainWindowViewModel.CustomButtonConfirmationInteractionRequest.Raise(new CustomButtonConfirmation()
            {
                Title = string.Empty,
                Content = string.Format(DisplayStrings.AreYouSureYouWishToDeleteProfileLabel, profile.Name),
            }, async confirmation =>
            {
                if (!confirmation.Confirmed) return;
                // Computed before removal, while the subtree is still reachable; it covers the
                // profile itself and its direct sub profiles only, not deeper descendants.
                var selectedProfileWasDeleted = _profileService.SelectedProfile.Id == profile.Id ||
                                                profile.SubProfiles.Any(p => p.Id == _profileService.SelectedProfile.Id);

                // Only two levels are searched: a direct child of the root, or else a child of one
                // of the root's children. A profile found at neither level is not removed.
                if (_profileService.RootProfile.SubProfiles.Any(p => p.Id == profile.Id))
                {
                    _profileService.RootProfile.SubProfiles.Remove(profile);
                    if (selectedProfileWasDeleted)
                    {
                        // When the selection was inside the removed branch, selection falls back
                        // to the root.
                        _profileService.SelectProfile(_profileService.RootProfile);
                    }
                }
                else
                {
                    foreach (var subPro in _profileService.RootProfile.SubProfiles)
                    {
                        if (!subPro.SubProfiles.Any(p => p.Id == profile.Id)) continue;
                        subPro.SubProfiles.Remove(profile);
                        // Stops at the first parent that held the profile, selecting that parent
                        // only when the deleted branch held the selection.
                        if (!selectedProfileWasDeleted) break;
                        _profileService.SelectProfile(subPro);
                        break;
                    }
                }

                _profileService.UpdateProfileJumpIds();
                // Runs after every confirmed delete, so the active profile is reset to the current
                // selection even when the selection did not change.
                _profileService.SetActiveProfile(_profileService.SelectedProfile);
                // A failed save is logged and reported to the user through the event aggregator
                // instead of being rethrown from the callback.
                try
                {
                    await _configurationService.SaveUserConfigurationAsync();
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                    _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(UiConstants.SorrySomethingWentWrongNotification());
                }
            });
        }

        private void AddSubProfile(string subProfileName)
        {
            // Validated against LastClickedProfile, the future parent; the popup closes only for
            // an accepted name.
            if (!_profileService.IsValidProfileName(subProfileName, LastClickedProfile)) return;
            IsAddSubProfilePopupOpen = false;
            var newProfile = _profileService.Create(subProfileName);
            LastClickedProfile.SubProfiles.Add(newProfile);
            _profileService.UpdateProfileJumpIds();
            // The new profile was just appended, so the last entry of SubProfiles is the one
            // selected.
            _profileService.SelectProfile(LastClickedProfile.SubProfiles.Last());
        }

        /// <summary>
        /// Unlike add and rename, no name check is made here; the popup always closes and the
        /// parent's last sub profile after the duplicate call is selected.
        /// </summary>
        private void DuplicateProfile(string profileName)
        {
            var parentProfile = _profileService.GetParentProfile(LastClickedProfile);
            IsDuplicateProfilePopupOpen = false;
            parentProfile.DuplicateSubProfile(LastClickedProfile, profileName);
            _profileService.UpdateProfileJumpIds();
            _profileService.SelectProfile(parentProfile.SubProfiles.Last());
        }
    }
}
