/*
 * Wraps a UserConfigurationGroupItem as a bindable profile with observable action mappings and
 * sub-profiles, and publishes ConfigurationChangedEvent through the event aggregator whenever a
 * property or either collection changes. Assigning UserConfigurationGroupItem rebuilds both
 * collections from the item and rewires their change handlers, so the constructor must have stored
 * the factories before that assignment. Sub-profiles stay in step with the item's Groups through
 * ProfileObservableCollection. ActionMappings is a plain copy of the root mappings, which the add
 * and remove methods refresh by editing the item and then calling UpdatePublicActionMappings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Prism.Events;
using QuasaNo.Factories;
using ZMouseConfig.Items;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure.Models;

namespace QuasaNo.Models
{
    public class Profile : BindableBaseExtender
    {
        /// <summary>
        /// Holds a new empty item until a real one is assigned; field initialisation skips the
        /// property setter, so ActionMappings and SubProfiles are not built from this item.
        /// </summary>
        private UserConfigurationGroupItem _userConfigurationGroupItem = new UserConfigurationGroupItem();
        private readonly IActionMappingFactory _actionMappingFactory;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProfileFactory _profileFactory;

        public Profile(IProfileFactory profileFactory, IActionMappingFactory actionMappingFactory,
            IEventAggregator eventAggregator)
        {
            _profileFactory = profileFactory;
            _actionMappingFactory = actionMappingFactory;
            _eventAggregator = eventAggregator;
        }

        public UserConfigurationGroupItem UserConfigurationGroupItem
        {
            get { return _userConfigurationGroupItem; }
            // The old collections are unhooked before being replaced so they stop raising
            // configuration events. ActionMappings is built from RootActionMappings with this
            // profile as parent, while SubProfiles wraps the item's Groups list so later
            // sub-profile edits write through. CollectionChangedEventManager holds the handlers as
            // weak references.
            set
            {
                _userConfigurationGroupItem = value;
                CollectionChangedEventManager.RemoveHandler(ActionMappings, OnCollectionChanged);
                CollectionChangedEventManager.RemoveHandler(SubProfiles, OnCollectionChanged);
                ActionMappings = new ObservableCollection<ActionMapping>(UserConfigurationGroupItem.RootActionMappings.Select(am => _actionMappingFactory.Create(am, this)));
                SubProfiles = new ProfileObservableCollection(UserConfigurationGroupItem.Groups, _profileFactory);
                CollectionChangedEventManager.AddHandler(ActionMappings, OnCollectionChanged);
                CollectionChangedEventManager.AddHandler(SubProfiles, OnCollectionChanged);
            }
        }

        public Guid Id
        {
            get { return UserConfigurationGroupItem.Id; }
            set
            {
                // The backing item and property name go to SetProperty, so the value is kept on
                // UserConfigurationGroupItem, which the getter reads.
                SetProperty(UserConfigurationGroupItem, nameof(Id), value, nameof(Id));
            }
        }

        public string Name
        {
            get { return UserConfigurationGroupItem.Name; }
            set
            {
                SetProperty(UserConfigurationGroupItem, nameof(Name), value, nameof(Name));
            }
        }

        public bool IsRootProfile { get; set; }

        public ObservableCollection<ActionMapping> ActionMappings { get; set; }

        public ProfileObservableCollection SubProfiles { get; set; }

        public bool HasSubProfiles => SubProfiles.Any();

        /// <summary>
        /// Matches mappings whose input is the ProfileActivated system event. The type Id test
        /// comes first, so the cast to SystemEventInputActionType runs only for system inputs.
        /// </summary>
        public Func<ActionMapping, bool> ProfileActivatedActionMappingFilter => am => am.InputAction.SpecificInputActionType.Id == InputActionTypeId.System && ((SystemEventInputActionType)am.InputAction.SpecificInputActionType).Code == SystemEventCode.ProfileActivated;


        public ActionMapping ProfileActivatedActionMapping => ActionMappings.FirstOrDefault(ProfileActivatedActionMappingFilter);

        /// <summary>
        /// Raising HasSubProfiles already publishes through the OnPropertyChanged override, and the
        /// event is then published a second time here.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            OnPropertyChanged(nameof(HasSubProfiles));
            _eventAggregator.GetEvent<ConfigurationChangedEvent>().Publish();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            _eventAggregator.GetEvent<ConfigurationChangedEvent>().Publish();
        }

        /// <summary>
        /// Rebuilds mappings from the item's current roots and reconciles them by Id, keeping
        /// existing instances that still match. If ActionMappings holds A and B and the roots are
        /// now B and C, A is removed and a new C is appended, leaving B then C.
        /// </summary>
        private void UpdatePublicActionMappings()
        {
            var actionMappings = UserConfigurationGroupItem.RootActionMappings.Select(am =>
                _actionMappingFactory.Create(am, this)).ToList();
            //here we should add all action mappings that got created or unparented during the import
            //those are mappings with no predecessors

            var orphanedActionMappings = actionMappings.Where(am => ActionMappings.All(am2 => am2.Id != am.Id)).ToList();
            foreach (var orphanedActionMapping in ActionMappings.ToList().Where(am => actionMappings.All(am2 => am2.Id != am.Id)))
            {
                ActionMappings.Remove(orphanedActionMapping);
            }

            ActionMappings.AddRange(orphanedActionMappings);
        }

        public void RemoveActionMapping(ActionMapping actionMapping)
        {
            UserConfigurationGroupItem.ActionMappings.Remove(actionMapping.ActionMappingItem);
            UpdatePublicActionMappings();
        }

        /// <summary>
        /// Returns on null. Otherwise it stores the mapping's item, then each dependent
        /// recursively, and refreshes the public list after every level.
        /// </summary>
        public void AddActionMapping(ActionMapping actionMapping)
        {
            if (actionMapping == null) return;
            UserConfigurationGroupItem.ActionMappings.Add(actionMapping.ActionMappingItem);
            foreach (var dependent in actionMapping.DependentActionMappings)
            {
                AddActionMapping(dependent);
            }
            UpdatePublicActionMappings();
        }

        /// <summary>
        /// Only mappings without a Predecessor are cloned into the item through CloneTo, and the
        /// public list is refreshed once afterwards.
        /// </summary>
        public void AddActionMappings(IEnumerable<ActionMapping> actionMappings)
        {
            foreach (var am in actionMappings.Where(am => am.Predecessor == null))
            {
                am.ActionMappingItem.CloneTo(UserConfigurationGroupItem);
            }
            UpdatePublicActionMappings();
        }

        /// <summary>
        /// This duplicates the profile - but creates a completely independent deep copy
        /// </summary>
        public void DuplicateSubProfile(Profile profile, string profileName)
        {
            // The clone goes through ProfileObservableCollection.InsertItem on Add, so a clashing
            // name or Id is adjusted there; for example, "Copy" can become "Copy I".
            var clone = _profileFactory.Create(profile.UserConfigurationGroupItem.Clone());
            clone.Name = profileName;
            SubProfiles.Add(clone);
        }

        public LoopId GetLoopIdForActionMappingWithGoToOutputActionOutputAction(ActionMapping actionMapping)
        {
            return UserConfigurationGroupItem.GetLoopIdForActionMappingItemWithGoToOutputAction(actionMapping.ActionMappingItem);
        }
    }
}
