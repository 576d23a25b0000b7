/*
 * Shows the selected profile's action mappings narrowed by the current filter, holding the result
 * in a separate ActionMappings list that is rebuilt in place. The rebuild runs when the selected
 * profile changes, when the filter changes, when the profile's own mapping collection changes, on
 * navigation back to the view, and after the add and remove commands. The constructor takes the
 * main window view model from the main region, subscribes to the filter and profile events, seeds
 * the filter, and then attaches to the first profile. The add command copies matching global
 * default mappings into the selected profile, and the remove command deletes matching mappings
 * only after the user confirms.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using Prism.Regions;
using QuasaNo.Events;
using QuasaNo.Models;
using QuasaNo.Services;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.ViewModels
{
    public class ActionMappingsViewModel : BindableBase, INavigationAware
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IProfileService _profileService;
        /// <summary>
        /// Its Filter predicate chooses which mappings are shown, and also which mappings the add
        /// and remove commands act on.
        /// </summary>
        private ActionMappingFilter _actionMappingFilter;
        private bool _hasActionMappings;
        private MainWindowViewModel _mainWindowViewModel;
        /// <summary>
        /// The displayed list is cleared and refilled by SetFilteredActionMappings rather than
        /// replaced, so bindings keep the same instance.
        /// </summary>
        private ObservableCollection<ActionMapping> _actionMappings = new ObservableCollection<ActionMapping>();
        /// <summary>
        /// Kept so the change handler can be taken off this collection when another profile becomes
        /// selected.
        /// </summary>
        private ObservableCollection<ActionMapping> _selectedProfileActionMappings;

        public MainWindowViewModel MainWindowViewModel
        {
            get
            {
                return _mainWindowViewModel;
            }
            set
            {
                SetProperty(ref _mainWindowViewModel, value);
            }
        }

        public ObservableCollection<ActionMapping> ActionMappings
        {
            get
            {
                return _actionMappings;
            }
            set
            {
                SetProperty(ref _actionMappings, value);
            }
        }

        public bool HasActionMappings
        {
            get
            {
                return _hasActionMappings;
            }
            set
            {
                SetProperty(ref _hasActionMappings, value);
            }
        }

        public ActionMappingFilter ActionMappingFilter
        {
            get
            {
                return _actionMappingFilter;
            }
            set
            {
                SetProperty(ref _actionMappingFilter, value);
            }
        }

        /// <summary>
        /// Recomputed from the selected profile on every read, so it has no backing field and needs
        /// an explicit change notification.
        /// </summary>
        public Profile ParentProfile
        {
            get
            {
                return _profileService.GetParentProfile(_profileService.SelectedProfile);
            }
        }

        public InteractionRequest<Confirmation> ConfirmRemoveOverridingMappingsInteractionRequest
        {
            get;
        }

        public DelegateCommand AddOverrideActionMappingsCommand
        {
            get;
        }
        public DelegateCommand RemoveOverrideActionMappingsCommand
        {
            get;
        }

        public ActionMappingsViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, IProfileService profileService)
        {
            _eventAggregator = eventAggregator;
            _profileService = profileService;
            ConfirmRemoveOverridingMappingsInteractionRequest = new InteractionRequest<Confirmation>();

            AddOverrideActionMappingsCommand = new DelegateCommand(AddOverrideActionMappings);
            RemoveOverrideActionMappingsCommand = new DelegateCommand(RemoveOverrideActionMappings);

            // The main region's context must be a MainWindowViewModel; any other context type
            // makes this cast throw.
            MainWindowViewModel = (MainWindowViewModel)regionManager.Regions[UiConstants.MainRegionName].Context;

            eventAggregator.GetEvent<ActionMappingFilterChangedEvent>().Subscribe(ActionMappingFilterChanged);
            eventAggregator.GetEvent<SelectedProfileChangedEvent>().Subscribe(SelectedProfileChanged);

            // Must run before SelectedProfileChanged, because the rebuild calls
            // ActionMappingFilter.Filter, which must not be null at that point.
            ActionMappingFilter = MainWindowViewModel.CurrentActionMappingFilter;

            SelectedProfileChanged();
        }

        private void SelectedProfileChanged()
        {
            // On the first call nothing is attached yet; on later calls detaching stops edits to
            // the previous profile from rebuilding this list.
            if (_selectedProfileActionMappings != null)
                CollectionChangedEventManager.RemoveHandler(_selectedProfileActionMappings, OnActionMappingsChanged);
            _selectedProfileActionMappings = _profileService.SelectedProfile.ActionMappings;
            // The weak event manager lets the profile's collection notify this view model without
            // holding a strong reference to it.
            CollectionChangedEventManager.AddHandler(_selectedProfileActionMappings, OnActionMappingsChanged);
            SetFilteredActionMappings();
            OnPropertyChanged("ParentProfile");
        }

        /// <summary>
        /// Rebuilds the list each time the view is shown again.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            SetFilteredActionMappings();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes navigation reuse this instance.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private void OnActionMappingsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            SetFilteredActionMappings();
        }

        private void AddOverrideActionMappings()
        {
            // The query is deferred, so the filter is applied when AddActionMappings enumerates
            // it.
            var globalDefaultMappingsToAdd = _profileService.GlobalDefaults.ActionMappings.Where(ActionMappingFilter.Filter);
            _profileService.SelectedProfile.AddActionMappings(globalDefaultMappingsToAdd);
            SetFilteredActionMappings();
        }

        private void RemoveOverrideActionMappings()
        {
            ConfirmRemoveOverridingMappingsInteractionRequest.Raise(new CustomButtonConfirmation
            {
                Content = DisplayStrings.AreYouSureYouWishToClearTheseMappingsLabel,
                Title = string.Empty
            }, (c) =>
            {
                if (!c.Confirmed) return;
                // The ToList snapshot is needed because removing from the collection while
                // enumerating it would throw.
                foreach (var overridingActionMapping in _profileService.SelectedProfile.ActionMappings.Where(ActionMappingFilter.Filter).ToList())
                {
                    // Looks up the live entry by Id, so the instance currently in the collection
                    // is the one removed.
                    _profileService.SelectedProfile.RemoveActionMapping(_profileService.SelectedProfile.ActionMappings.First(am => am.Id == overridingActionMapping.Id));
                }
                SetFilteredActionMappings();
            });
        }

        private void ActionMappingFilterChanged(ActionMappingFilter actionMappingFilter)
        {
            // A null filter is ignored and the previous filter stays in effect.
            if (actionMappingFilter == null)
            {
                return;
            }
            ActionMappingFilter = actionMappingFilter;
            OnPropertyChanged("ParentProfile");
            SetFilteredActionMappings();
        }

        /// <summary>
        /// For example, if the profile has 5 mappings and the filter matches 2, the list holds
        /// those 2 and HasActionMappings becomes true; if the filter matches none, the list ends up
        /// empty and the flag becomes false.
        /// </summary>
        private void SetFilteredActionMappings()
        {
            var actionMappings = _profileService.SelectedProfile.ActionMappings.Where(ActionMappingFilter.Filter).ToList();
            ActionMappings.Clear();
            if (actionMappings.Any())
            {
                ActionMappings.AddRange(actionMappings);
                HasActionMappings = true;
            }
            else
            {
                HasActionMappings = false;
            }
        }
    }
}
