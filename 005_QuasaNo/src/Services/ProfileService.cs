/*
 * Keeps the profile tree of a user configuration: a root profile, its sub-profiles, and one
 * further level under each of those, with one profile selected for editing and one marked active.
 * The active profile is not held in a field. It is read from, and written to, the profile jump
 * indexes inside the root's PowerOn system-event mapping, and ApplyConfiguration adds that mapping
 * when it is missing. UpdateProfileJumpIds flattens the tree into the name lists and runs after
 * each structural change. Results are announced through Prism events, and profile changes reported
 * by the device are checked and turned into a profile before being published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Prism.Events;
using QuasaNo.Events;
using QuasaNo.Factories;
using QuasaNo.Models;
using QuasaNo.Models.CompositeOutputActions;
using ZMouseConfig;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;
using ZMouseConfig.InputActionEnums;

using Profile = QuasaNo.Models.Profile;
using ProfileJumpParameters = ZMouseConfig.Types.ProfileJumpParameters;

namespace QuasaNo.Services
{
    public class ProfileService : IProfileService
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IActionMappingFactory _actionMappingFactory;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProfileFactory _profileFactory;
        
        private Profile _selectedAddProfileParent;
        private Profile _selectedProfile;

        /// <summary>
        /// Jump targets in tree order: the root with no indexes, then each sub-profile with its
        /// ProfileIndex, followed by its children carrying both indexes.
        /// </summary>
        public List<KeyValuePair<string, ProfileJumpId>> ProfileJumpIds { get; set; } =
            new List<KeyValuePair<string, ProfileJumpId>>();

        /// <summary>
        /// Name and profile pairs for every profile, indented four spaces per level below the root,
        /// so a flat list reads as a tree.
        /// </summary>
        public List<KeyValuePair<string, Profile>> AllProfiles { get; set; } =
            new List<KeyValuePair<string, Profile>>();

        /// <summary>
        /// Like AllProfiles, but limited to the root and first-level sub-profiles, which are the
        /// parents AddProfile can resolve.
        /// </summary>
        public List<KeyValuePair<string, Profile>> ParentProfiles { get; set; } =
            new List<KeyValuePair<string, Profile>>();

        /// <summary>
        /// GlobalDefaults is built once here and later copied into configurations that arrive
        /// without mappings. The lambda reads RootProfile when the event is raised, so it always
        /// cleans the current tree.
        /// </summary>
        public ProfileService(IProfileFactory profileFactory, IActionMappingFactory actionMappingFactory,
            IEventAggregator eventAggregator)
        {
            _profileFactory = profileFactory;
            _actionMappingFactory = actionMappingFactory;
            _eventAggregator = eventAggregator;

            GlobalDefaults = _profileFactory.Create(UserConfigurationGroupItemBuilder.CreateDefaultRootUserConfigurationGroupItem());

            _eventAggregator.GetEvent<RemoveInvalidActionMappingsRequestedEvent>()
                .Subscribe(() => RemoveInvalidActionMappings(RootProfile));
        }

        public Profile GlobalDefaults { get; }

        /// <summary>
        /// The setter publishes a payload-free event, even when the value is unchanged; listeners
        /// read the new value back from this property.
        /// </summary>
        public Profile SelectedProfile
        {
            get => _selectedProfile;
            private set
            {
                _selectedProfile = value;
                _eventAggregator.GetEvent<SelectedProfileChangedEvent>().Publish();
            }
        }

        public Profile SelectedAddProfileParent
        {
            get => _selectedAddProfileParent;
            private set
            {
                _selectedAddProfileParent = value;
                _eventAggregator.GetEvent<SelectedAddProfileParentChangedEvent>().Publish();
            }
        }

        public Profile RootProfile { get; set; }

        /// <summary>
        /// Single throws if the root has no PowerOn system-event mapping or has more than one. The
        /// activation actions of this mapping hold the active profile's jump indexes.
        /// </summary>
        public ActionMapping ConfigSetActionMapping => RootProfile.ActionMappings.Single(am =>
            am.InputAction.SpecificInputActionType.Id == InputActionTypeId.SystemEvent &&
            ((SystemEventInputActionType) am.InputAction.SpecificInputActionType).Code == SystemEventCode.PowerOn);

        public bool IsRootProfileActive => RootProfile == SelectedProfile;

        /// <summary>
        /// Resolved from the jump id in the ProfilesAndSettingsCompositeOutputAction of
        /// ConfigSetActionMapping. If both indexes are null, the result is the root.
        /// </summary>
        public Profile ActiveProfile
        {
            get
            {
                if (RootProfile == null)
                    return null;

                var profileJumpOutputAction = ((ProfilesAndSettingsCompositeOutputAction) ConfigSetActionMapping.ActivationOutputActions
                    .Single(oa => oa is ProfilesAndSettingsCompositeOutputAction)).ProfileJumpOutputAction;
                // If the composite has no jump action, both indexes stay null and the root is
                // returned below.
                var profileIndex = profileJumpOutputAction?.ProfileJumpId.ProfileIndex;
                var subProfileIndex = profileJumpOutputAction?.ProfileJumpId.SubProfileIndex;

                // Indexes that point outside the current tree fall back to the root. For example,
                // ProfileIndex 3 with only two sub-profiles, or SubProfileIndex 5 under a parent
                // with two children, both give the root. In C#, comparisons with a null index are
                // false, so null cases pass through to the checks below.
                if (profileIndex >= RootProfile.SubProfiles.Count || 
                    profileIndex != null && subProfileIndex != null && subProfileIndex >= RootProfile.SubProfiles[(int) profileIndex].SubProfiles.Count)
                    return RootProfile;

                if (profileIndex == null && subProfileIndex == null)
                    return RootProfile;

                if (profileIndex != null)
                {
                    if (subProfileIndex != null)
                        return RootProfile.SubProfiles[(int) profileIndex].SubProfiles[(int) subProfileIndex];

                    return RootProfile.SubProfiles[(int) profileIndex];
                }

                // When only SubProfileIndex is set, it is used as a position among the root's own
                // sub-profiles.
                return RootProfile.SubProfiles[(int) subProfileIndex];
            }
            // Writes the target's position back as byte indexes. The root clears both, a
            // first-level profile sets ProfileIndex only, and a second-level profile sets both.
            // For example, the third child of the second sub-profile stores 1 and 2.
            private set
            {
                var profileJumpOutputAction = ((ProfilesAndSettingsCompositeOutputAction) ConfigSetActionMapping.ActivationOutputActions
                    .Single(oa => oa is ProfilesAndSettingsCompositeOutputAction)).ProfileJumpOutputAction;

                if (ReferenceEquals(value, RootProfile))
                {
                    profileJumpOutputAction.ProfileJumpId.ProfileIndex = null;
                    profileJumpOutputAction.ProfileJumpId.SubProfileIndex = null;
                }
                else if (RootProfile.SubProfiles.Contains(value))
                {
                    profileJumpOutputAction.ProfileJumpId.ProfileIndex = (byte) RootProfile.SubProfiles.IndexOf(value);
                    profileJumpOutputAction.ProfileJumpId.SubProfileIndex = null;
                }
                else
                {
                    // The value must be somewhere in the tree; otherwise First throws
                    // InvalidOperationException.
                    var parentProfile = RootProfile.SubProfiles.First(p => p.SubProfiles.Contains(value));

                    profileJumpOutputAction.ProfileJumpId.ProfileIndex = (byte) RootProfile.SubProfiles.IndexOf(parentProfile);
                    profileJumpOutputAction.ProfileJumpId.SubProfileIndex = (byte) parentProfile.SubProfiles.IndexOf(value);
                }

                _eventAggregator.GetEvent<ActiveProfileChangedEvent>().Publish();
            }
        }

        public Profile Create(UserConfigurationGroupItem userConfigurationGroupItem, bool isRootProfile = false)
        {
            return _profileFactory.Create(userConfigurationGroupItem, isRootProfile);
        }

        /// <summary>
        /// Builds a new root from the configuration, fills it from the global defaults when it has
        /// no mappings, and makes sure the PowerOn mapping exists before ActiveProfile is read at
        /// the end.
        /// </summary>
        public void ApplyConfiguration(Configuration configuration)
        {
            var newRootProfile = _profileFactory.Create(configuration.UserConfiguration.RootProfile, true);

            //If no ActionMappings were found in the configuration file, we set the RootProfile as the GlobalDefaults
            if (!newRootProfile.ActionMappings.Any())
            {
                // Each default mapping item is passed through Clone and wrapped by the factory for
                // the new root, rather than sharing the GlobalDefaults mapping objects.
                foreach (var globalDefault in GlobalDefaults.ActionMappings)
                    newRootProfile.AddActionMapping(_actionMappingFactory.Create(globalDefault.ActionMappingItem.Clone(), newRootProfile));
            }

            //Check if the ConfigurationSet ActionMapping is present, if not, add it
            if (!newRootProfile.ActionMappings.Any(am => am.InputAction.SpecificInputActionType.Id == InputActionTypeId.SystemEvent &&
                                                         ((SystemEventInputActionType) am.InputAction.SpecificInputActionType).Code == SystemEventCode.PowerOn))
            {
                var newActionMapping = _actionMappingFactory.Create(new ActionMappingItem
                {
                    InputActionType = new SystemEventInputActionType
                    {
                        Code = SystemEventCode.PowerOn
                    },
                    ActivationOutputActionItems =
                    {
                        new ProfileJumpOutputActionItem(), new OledSetOutputActionItem
                        {
                            OledConfigurationParameters =
                            {
                                Mode = OledConfigMode.Welcome
                            }
                        }
                    }
                }, newRootProfile);

                newRootProfile.AddActionMapping(newActionMapping);
            }

            // By default Prism runs handlers during Publish, so handlers here still see the
            // previous RootProfile.
            _eventAggregator.GetEvent<ConfigurationChangedEvent>().Publish();
            
            RootProfile = newRootProfile;

            // Selection must be set first, because UpdateProfileJumpIds returns early while
            // SelectedProfile is null.
            SelectProfile(RootProfile);
            UpdateProfileJumpIds();

            // Re-assigning the active profile normalises the stored indexes: any out-of-range pair
            // read by the getter as the root is rewritten as the root's null indexes.
            SetActiveProfile(ActiveProfile ?? RootProfile);
        }

        /// <summary>
        /// The parent is matched by Id against the live tree, either the root or a first-level
        /// sub-profile. First throws if no sub-profile has that Id. A rejected name leaves the tree
        /// untouched.
        /// </summary>
        public void AddProfile(string profileName)
        {
            var selectedAddProfileParent = SelectedAddProfileParent.Id == RootProfile.Id
                ? RootProfile
                : RootProfile.SubProfiles.First(sp => sp.Id == SelectedAddProfileParent.Id);

            if (!IsValidProfileName(profileName, selectedAddProfileParent))
                return;

            var newProfile = Create(profileName);
            selectedAddProfileParent.SubProfiles.Add(newProfile);

            UpdateProfileJumpIds();
            // Add appends, so Last is the new profile. UpdateProfileJumpIds has meanwhile reset
            // SelectedAddProfileParent to the root.
            SelectProfile(selectedAddProfileParent.SubProfiles.Last());
        }

        public Profile Create(string profileName)
        {
            return _profileFactory.Create(profileName);
        }

        /// <summary>
        /// Checks run in order: blank, longer than MaximumProfileNameLength, and duplicate of a
        /// sibling name ignoring case under the current culture. The first failure publishes one
        /// notification and returns false, so at most one message appears. Only direct children of
        /// parentProfile are compared, so the same name may exist under another parent.
        /// </summary>
        public bool IsValidProfileName(string profileName, Profile parentProfile)
        {
            if (string.IsNullOrWhiteSpace(profileName))
            {
                _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(
                    new Prism.Interactivity.InteractionRequest.Notification
                    {
                        Title = DisplayStrings.SorryLabel, Content = DisplayStrings.ProfileNameCannotBeEmptyLabel
                    });

                return false;
            }

            if (profileName.Length > UiConstants.MaximumProfileNameLength)
            {
                _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(
                    new Prism.Interactivity.InteractionRequest.Notification
                    {
                        Title = DisplayStrings.SorryLabel,
                        Content = string.Format(DisplayStrings.ProfileNameCannotBeLongerThanStringFormat, UiConstants.MaximumProfileNameLength)
                    });

                return false;
            }

            if (parentProfile.SubProfiles.Any(p => string.Equals(p.Name, profileName, StringComparison.CurrentCultureIgnoreCase)))
            {
                _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(
                    new Prism.Interactivity.InteractionRequest.Notification
                    {
                        Title = DisplayStrings.SorryLabel, Content = DisplayStrings.ProfileNameAlreadyExistsLabel
                    });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns a device-reported jump into a profile and publishes MouseProfileChangedEvent.
        /// Parameters that fail validation are dropped without a message. Exceptions are logged and
        /// republished, not passed on to the caller.
        /// </summary>
        public void ZeeMouseProfileChanged(object sender, ProfileJumpParameters e)
        {
            try
            {
                if (e.Levels == ProfileJumpLevel.None || e.Indexes == null)
                {
                    Log.Error("Got incorrect profile changed data from mouse.");
                    return;
                }

                if (ProfileParametersAreValid(e))
                {
                    // byte.MaxValue (255) means no profile at that level. So [255] is the root,
                    // [1] or [1,255] is the second sub-profile, and [1,2] is that sub-profile's
                    // third child.
                    var newProfile = e.Indexes[0] == byte.MaxValue
                        ? RootProfile
                        : e.Indexes.Length < 2 || e.Indexes[1] == byte.MaxValue
                            ? RootProfile.SubProfiles[e.Indexes[0]]
                            : RootProfile.SubProfiles[e.Indexes[0]].SubProfiles[e.Indexes[1]];

                    _eventAggregator.GetEvent<MouseProfileChangedEvent>().Publish(newProfile);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                _eventAggregator.GetEvent<ExceptionOccuredEvent>().Publish(ex);
            }
        }

        /// <summary>
        /// The numeric value of Levels must equal the number of indexes. A first index of 255 is
        /// accepted at once. At Profile level, the first index must be in range. At SubProfile
        /// level, the first index must be in range and the second must be 255 or within that
        /// parent's children. Any other level fails. For example, with two sub-profiles, [1,0]
        /// passes only if the second sub-profile has a child.
        /// </summary>
        private bool ProfileParametersAreValid(ProfileJumpParameters parameters)
        {
            if ((int) parameters.Levels != parameters.Indexes.Length)
                return false;

            var profileIndex = parameters.Indexes[0];
            if (profileIndex == byte.MaxValue)
                return true;

            if (parameters.Levels == ProfileJumpLevel.Profile)
            {
                if (profileIndex < RootProfile.SubProfiles.Count)
                    return true;
            }
            else if (parameters.Levels == ProfileJumpLevel.SubProfile)
            {
                if (profileIndex >= RootProfile.SubProfiles.Count)
                    return false;

                var subProfileIndex = parameters.Indexes[1];
                if (subProfileIndex == byte.MaxValue)
                    return true;

                if (subProfileIndex >= RootProfile.SubProfiles[profileIndex].SubProfiles.Count)
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null for the root and the root for a first-level profile. Otherwise it returns
        /// the one first-level profile holding a child with the same Id. Single throws if no
        /// parent, or more than one, matches.
        /// </summary>
        public Profile GetParentProfile(Profile profile)
        {
            if (!profile.IsRootProfile)
            {
                if (!RootProfile.SubProfiles.Any(sp => sp.Id == profile.Id))
                    return RootProfile.SubProfiles.Single(sp => sp.SubProfiles.Any(ssp => ssp.Id == profile.Id));

                return RootProfile;
            }

            return null;
        }

        public void SelectProfile(Profile profile)
        {
            SelectedProfile = profile;
        }

        public void SetActiveProfile(Profile activeProfile)
        {
            ActiveProfile = activeProfile;
        }

        public void SetSelectedAddProfileParent(Profile selectedAddProfileParent)
        {
            SelectedAddProfileParent = selectedAddProfileParent;
        }

        /// <summary>
        /// Clears and refills the three lists in place, so anyone holding them keeps the same list
        /// objects. Positions are converted with Convert.ToByte, which throws OverflowException
        /// above 255.
        /// </summary>
        public void UpdateProfileJumpIds()
        {
            if (SelectedProfile == null)
                return;

            ProfileJumpIds.Clear();
            ProfileJumpIds.Add(new KeyValuePair<string, ProfileJumpId>(RootProfile.Name,
                new ProfileJumpId
                {
                    ProfileName = RootProfile.Name
                }));

            AllProfiles.Clear();
            ParentProfiles.Clear();
            AllProfiles.Add(new KeyValuePair<string, Profile>(RootProfile.Name, RootProfile));
            ParentProfiles.Add(new KeyValuePair<string, Profile>(RootProfile.Name, RootProfile));

            for (var i = 0; i < RootProfile.SubProfiles.Count; i++)
            {
                var subProfile = RootProfile.SubProfiles[i];
                ProfileJumpIds.Add(new KeyValuePair<string, ProfileJumpId>(subProfile.Name, new ProfileJumpId
                {
                    ProfileName = subProfile.Name,
                    ProfileIndex = Convert.ToByte(i)
                }));

                AllProfiles.Add(new KeyValuePair<string, Profile>("    " + subProfile.Name, subProfile));
                ParentProfiles.Add(new KeyValuePair<string, Profile>("    " + subProfile.Name, subProfile));

                for (var j = 0; j < subProfile.SubProfiles.Count; j++)
                {
                    var subSubProfile = subProfile.SubProfiles[j];

                    ProfileJumpIds.Add(new KeyValuePair<string, ProfileJumpId>(subSubProfile.Name, new ProfileJumpId
                    {
                        ProfileName = subSubProfile.Name,
                        ProfileIndex = Convert.ToByte(i),
                        SubProfileIndex = Convert.ToByte(j)
                    }));

                    AllProfiles.Add(new KeyValuePair<string, Profile>("        " + subSubProfile.Name, subSubProfile));
                }
            }

            // Both events fire on every rebuild, even when the active profile has not changed.
            _eventAggregator.GetEvent<ActiveProfileChangedEvent>().Publish();
            _eventAggregator.GetEvent<ProfileCollectionsChangedEvent>().Publish();

            // The root entry is always added above, so this selects the root rather than a null
            // default.
            SelectedAddProfileParent = ParentProfiles.FirstOrDefault(p => p.Value.IsRootProfile).Value;
        }

        /// <summary>
        /// Depth-first over the subtree, pruning output actions; the mappings themselves are kept
        /// even when emptied.
        /// </summary>
        public void RemoveInvalidActionMappings(Profile parentProfile)
        {
            //Remove actionmappings in the parent profile first
            foreach (var actionMapping in parentProfile.ActionMappings)
                RemoveInvalidOutputActions(actionMapping);

            //Remove actionmappings in the subprofiles
            //Do this after the parent profile so we don't have to update the ProfileJumpIds of the subsequent profiles
            foreach (var subProfile in parentProfile.SubProfiles)
                RemoveInvalidActionMappings(subProfile);
        }

        /// <summary>
        /// Looping over ToList copies lets items be removed from the live collections without
        /// altering the sequence being enumerated. Dependent mappings are cleaned recursively by
        /// the same rules.
        /// </summary>
        public void RemoveInvalidOutputActions(ActionMapping actionMapping)
        {
            foreach (var outputAction in actionMapping.ActivationOutputActions.ToList())
            {
                if (!outputAction.IsValid)
                    actionMapping.ActivationOutputActions.Remove(outputAction);
            }

            foreach (var outputAction in actionMapping.DeactivationOutputActions.ToList())
            {
                if (!outputAction.IsValid)
                    actionMapping.DeactivationOutputActions.Remove(outputAction);
            }

            foreach (var dependentActionMapping in actionMapping.DependentActionMappings)
                RemoveInvalidOutputActions(dependentActionMapping);
        }
    }
}
