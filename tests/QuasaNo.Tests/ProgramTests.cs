/*
 * Builds the QuasaNo services in a Unity container and drives profiles, action mappings, output
 * actions and configuration files through the same view models and services that the program uses.
 * NoMouseService stands in the place of the mouse service. xUnit makes a new instance for each
 * test, so the constructor gives every test its own container, services and temp folder, with the
 * root profile selected and no sub-profiles. Confirmation requests are answered by
 * ConfirmEverything, and Dispose removes the folder once the test ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Practices.Unity;
using Prism.Events;
using QuasaNo.Factories;
using QuasaNo.Factories.Factories;
using QuasaNo.Models;
using QuasaNo.Models.CompositeOutputActions;
using QuasaNo.Services;
using QuasaNo.ViewModels;
using Xunit;
using ZMouseConfig;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.InputActions;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;

namespace QuasaNo.Tests
{
    /// <summary>
    /// The services and factories wired in one Unity container as App.OnStartup wires them, with no
    /// mouse plugged in.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// Every registration below uses ContainerControlledLifetimeManager, so each interface
        /// resolves to one instance in this container; view models resolved later therefore get the
        /// very services the test asserts on.
        /// </summary>
        private readonly UnityContainer _container = new UnityContainer();
        /// <summary>
        /// A Guid in "N" format, 32 hex digits, makes the folder unique to this instance; it is not
        /// created here.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "QuasaNo.Tests." + Guid.NewGuid().ToString("N"));
        private readonly IProfileService _profiles;
        private readonly IConfigurationService _configuration;

        public ProgramTests()
        {
            _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            _container.RegisterType<Prism.Regions.IRegionManager, Prism.Regions.RegionManager>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IProfileFactory, ProfileFactory>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IActionMappingFactory, ActionMappingFactory>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IFileService, FileService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IProfileService, ProfileService>(new ContainerControlledLifetimeManager());
            // NoMouseService fills the mouse service slot, so the tests run with no device
            // attached.
            _container.RegisterType<IMouseService, NoMouseService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IConfigurationService, ConfigurationService>(new ContainerControlledLifetimeManager());
            _profiles = _container.Resolve<IProfileService>();
            _configuration = _container.Resolve<IConfigurationService>();

            // Loads configuration from a path under the folder, which nothing has created at this
            // point.
            _configuration.LoadConfiguration(Path.Combine(_folder, "none.cfg"));
            _profiles.ApplyConfiguration(_configuration.Configuration);
            // With the root profile selected and set as the parent for adding, AddProfile puts new
            // profiles directly under the root, and the tests then find them as
            // RootProfile.SubProfiles.
            _profiles.SelectProfile(_profiles.RootProfile);
            _profiles.SetSelectedAddProfileParent(_profiles.RootProfile);
        }

        /// <summary>
        /// Accepts every confirmation and then calls e.Callback, which hands the confirmed context
        /// back to the code that raised the request; the cast throws if the context is not an
        /// IConfirmation.
        /// </summary>
        private static void ConfirmEverything(object sender, Prism.Interactivity.InteractionRequest.InteractionRequestedEventArgs e)
        {
            ((Prism.Interactivity.InteractionRequest.IConfirmation)e.Context).Confirmed = true;
            e.Callback();
        }

        public void Dispose()
        {
            // Deletes recursively, since tests leave exported or broken files in the folder.
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        [Fact]
        public void ProfilesAreAddedRenamedDuplicatedAndDeleted()
        {
            _profiles.AddProfile("Game");
            var game = _profiles.RootProfile.SubProfiles.Single();
            // The menu view model comes from the container, so it shares _profiles; its
            // MainWindowViewModel carries the confirmation request that delete commands raise.
            var menu = _container.Resolve<ProfileMenuViewModel>();
            menu.MainWindowViewModel = new MainWindowViewModel(_profiles);
            menu.MainWindowViewModel.CustomButtonConfirmationInteractionRequest.Raised += ConfirmEverything;

            // Each Open…Popup command names the profile that the following command acts on, so
            // each pair must run in this order.
            menu.OpenAddSubProfilePopupCommand.Execute(game);
            menu.AddSubProfileCommand.Execute("Sniper");
            var sniper = game.SubProfiles.Single();
            menu.OpenRenameProfilePopupCommand.Execute(sniper);
            menu.RenameProfileCommand.Execute("Scope");
            // Duplicating Game copies its sub-profile as well, so Game 2 also holds Scope, and the
            // copy becomes the selected profile.
            menu.OpenDuplicateProfilePopupCommand.Execute(game);
            menu.DuplicateProfileCommand.Execute("Game 2");

            Assert.Equal("Scope", sniper.Name);
            Assert.Same(_profiles.RootProfile.SubProfiles.Last(), _profiles.SelectedProfile);
            Assert.Equal(new[] { "Game", "Game 2" }, _profiles.RootProfile.SubProfiles.Select(p => p.Name));
            Assert.Equal("Scope", _profiles.RootProfile.SubProfiles[1].SubProfiles.Single().Name);
            // A jump id keyed by the name "Scope" with profile and sub-profile index 0 exists.
            Assert.Contains(_profiles.ProfileJumpIds, p => p.Key == "Scope" && p.Value.ProfileIndex == 0 && p.Value.SubProfileIndex == 0);

            // Deletion goes through the confirmation request; ConfirmEverything accepts it, so
            // Game and its sub-profile are removed.
            menu.DeleteProfileCommand.Execute(game);

            Assert.Equal("Game 2", _profiles.RootProfile.SubProfiles.Single().Name);
        }

        [Fact]
        public void DeletingAProfileWhoseSubProfileIsSelectedSelectsTheRootProfile()
        {
            _profiles.AddProfile("Game");
            var menu = _container.Resolve<ProfileMenuViewModel>();
            menu.MainWindowViewModel = new MainWindowViewModel(_profiles);
            menu.MainWindowViewModel.CustomButtonConfirmationInteractionRequest.Raised += ConfirmEverything;
            menu.OpenAddSubProfilePopupCommand.Execute(_profiles.RootProfile.SubProfiles.Single());
            menu.AddSubProfileCommand.Execute("Sniper");

            // Deleting Game, the parent of Sniper, with the confirmation accepted leaves the root
            // profile selected rather than a removed profile.
            menu.DeleteProfileCommand.Execute(_profiles.RootProfile.SubProfiles.Single());

            Assert.Same(_profiles.RootProfile, _profiles.SelectedProfile);
        }

        [Fact]
        public void AnAddedActionMappingReachesTheItemList()
        {
            var items = new List<ActionMappingItem>();
            var factory = _container.Resolve<IActionMappingFactory>();
            // The collection wraps the plain item list: Add appends the mapping's
            // ActionMappingItem itself, not a copy, and RemoveAt takes it out again.
            var mappings = new ActionMappingObservableCollection(items, _profiles.RootProfile, factory);
            var mapping = factory.Create(new ActionMappingItem(), _profiles.RootProfile);

            mappings.Add(mapping);
            Assert.Same(mapping.ActionMappingItem, items.Single());
            mappings.RemoveAt(0);
            Assert.Empty(items);
        }

        [Fact]
        public void ASubSetFindsOnlyItsOwnItemsAndPassesOnPropertyChangesOfItsCurrentCollection()
        {
            var first = new ObservableCollection<int> { 1, 2, 3 };
            // 3 is at index 2 of first, yet the subset reports index 1 for it; a value not in the
            // list, and any value when no collection is wrapped, gives -1.
            var subSet = new SubSetObservableCollection<int>(first, 1);
            Assert.Equal(1, subSet.IndexOf(3));
            Assert.Equal(-1, subSet.IndexOf(9));
            var empty = new SubSetObservableCollection<int>(null, 2);
            Assert.Equal(-1, empty.IndexOf(1));

            int swapped = 0, filled = 0;
            subSet.PropertyChanged += (sender, e) => swapped++;
            empty.PropertyChanged += (sender, e) => filled++;
            var second = new ObservableCollection<int> { 4 };
            // After the swap, subSet follows second and empty follows first; adding to first
            // raises no event on subSet, so it no longer listens to its old collection, while
            // adding to second does.
            subSet.ChangeWrappedCollection(second);
            empty.ChangeWrappedCollection(first);
            first.Add(5);
            Assert.Equal(0, swapped);
            Assert.NotEqual(0, filled);
            second.Add(6);
            Assert.NotEqual(0, swapped);
        }

        [Fact]
        public void CompositeOutputActionsKeepTheChosenSubAction()
        {
            var mapping = _container.Resolve<IActionMappingFactory>().Create(new ActionMappingItem(), _profiles.RootProfile);
            // CreateComposite picks the composite type from the output action: a keyboard/media
            // item gives KeyboardAndMediaCompositeOutputAction, and a JoystickStick item gives
            // AnalogGameControllerOutputAction.
            var keys = (KeyboardAndMediaCompositeOutputAction)CompositeOutputAction.CreateComposite(mapping,
                OutputAction.Create(new KeyboardMediaOutputActionItem()));
            keys.KeyCodesSource = MediaKeyCode.MediaKeyCodes;
            // Switching KeyCodesSource to the media codes keeps the keyboard/media sub-action
            // selected.
            Assert.Same(keys.KeyboardMediaOutputAction, keys.SelectedOutputAction);

            var analog = (AnalogGameControllerOutputAction)CompositeOutputAction.CreateComposite(mapping,
                OutputAction.Create(OutputActionItem.Create(OutputActionTypeId.JoystickStick)));
            analog.GamepadStickOutputAction = new GamepadStickOutputAction(new GamepadStickOutputActionItem());
            // A newly assigned stick action shows up among Outputs.
            Assert.Contains(analog.Outputs, o => o.Value == analog.GamepadStickOutputAction);
        }

        /// <summary>A new profile "Game" and the mappings view of its middle button.</summary>
        private ActionMappingsViewModel ShowMiddleButtonMappingsOfANewProfile()
        {
            _profiles.AddProfile("Game");
            var main = new MainWindowViewModel(_profiles)
            {
                CurrentActionMappingFilter = new ActionMappingFilter
                {
                    Filter = am => am.ActionMappingItem.InputActionType is ButtonToggleInputActionType toggle && toggle.Button == ZMouseButton.Middle
                }
            };
            var regions = _container.Resolve<Prism.Regions.IRegionManager>();
            // The region is added to the singleton region manager before ActionMappingsViewModel
            // is resolved, so the view model finds a region named MainRegionName with main as its
            // Context.
            regions.Regions.Add(new Prism.Regions.Region { Name = "MainRegionName", Context = main });
            var mappings = _container.Resolve<ActionMappingsViewModel>();
            mappings.ConfirmRemoveOverridingMappingsInteractionRequest.Raised += ConfirmEverything;
            return mappings;
        }

        [Fact]
        public void OverrideMappingsAndTheirOutputActionsAreEdited()
        {
            var mappings = ShowMiddleButtonMappingsOfANewProfile();
            var game = _profiles.SelectedProfile;

            // Adds one override mapping to the selected profile, which AddProfile made Game.
            mappings.AddOverrideActionMappingsCommand.Execute();
            var middle = game.ActionMappings.Single();
            var editor = _container.Resolve<EditOutputActionsViewModel>();
            // The editor loads the outputs of middle; a new output is then added and given a type
            // by setting DesiredOutputActionTypeId before ChangeOutputActionTypeCommand runs.
            editor.ChangeActionMappingCommand.Execute(middle);
            var before = editor.OutputActions.Count;
            editor.AddNewOutputActionCommand.Execute();
            var added = editor.OutputActions.Last();
            added.DesiredOutputActionTypeId = OutputActionTypeId.MouseButton;
            editor.ChangeOutputActionTypeCommand.Execute(added);

            Assert.Equal(before + 1, editor.OutputActions.Count);
            Assert.Equal(OutputActionTypeId.MouseButton, editor.OutputActions.Last().SpecificOutputActionItem.TypeId);
            // The change reaches both the editor's list and the mapping's
            // ActivationOutputActionItems.
            Assert.Equal(OutputActionTypeId.MouseButton, middle.ActionMappingItem.ActivationOutputActionItems.Last().TypeId);

            editor.DeleteOutputActionCommand.Execute(editor.OutputActions.Last());
            Assert.Equal(before, editor.OutputActions.Count);

            // Removing the override goes through
            // ConfirmRemoveOverridingMappingsInteractionRequest, which is accepted, and leaves
            // Game with no mappings.
            mappings.RemoveOverrideActionMappingsCommand.Execute();
            Assert.Empty(game.ActionMappings);
        }

        [Fact]
        public void AnEditedInputActionIsSavedAndADependentMappingAdded()
        {
            ShowMiddleButtonMappingsOfANewProfile().AddOverrideActionMappingsCommand.Execute();
            var middle = _profiles.SelectedProfile.ActionMappings.Single();

            // Editing works on EditableInputAction; the mapping's own input keeps Middle until
            // SaveInputActionCommand copies the change back.
            middle.EditInputActionCommand.Execute();
            ((ButtonToggleInputAction)middle.EditableInputAction).SelectedMouseButton = ZMouseButton.Right;
            Assert.Equal(ZMouseButton.Middle, ((ButtonToggleInputActionType)middle.ActionMappingItem.InputActionType).Button);
            middle.SaveInputActionCommand.Execute();

            Assert.Equal(ZMouseButton.Right, ((ButtonToggleInputActionType)middle.ActionMappingItem.InputActionType).Button);

            var dependents = middle.ActionMappingItem.Children.Count;
            // A dependent mapping is started, given a scroll wheel input, and then saved; it
            // becomes a new child whose Predecessor is middle.
            middle.AddDependentActionMappingCommand.Execute();
            middle.ChangeInputActionTypeCommand.Execute(UiConstants.UserInputType.ScrollWheel);
            middle.SaveNewActionMappingCommand.Execute();

            Assert.Equal(dependents + 1, middle.ActionMappingItem.Children.Count);
            var dependent = middle.DependentActionMappings.Last();
            Assert.Equal(InputActionTypeId.Scroll, dependent.ActionMappingItem.InputActionType.Id);
            Assert.Same(middle, dependent.Predecessor);
        }

        [Fact]
        public void AProfileOverridesTheWakeSettingsWithItsOwnDefaultDpiLevel()
        {
            _profiles.AddProfile("Game");
            // AddProfile leaves the new profile selected, so the settings view model edits Game.
            var game = _profiles.SelectedProfile;
            var regions = _container.Resolve<Prism.Regions.IRegionManager>();
            regions.Regions.Add(new Prism.Regions.Region { Name = "MainRegionName", Context = new MainWindowViewModel(_profiles) });
            var settings = _container.Resolve<ProfileConfigurationViewModel>();

            // The override gives Game a profile-activated mapping with a DPI output that starts
            // with one level; after one level is added there are 2, and making the last one the
            // default sets DefaultLevelIndex to 1.
            settings.AddOverrideActionMappingCommand.Execute();
            settings.DpiConfigureOutputAction.AddDpiLevelCommand.Execute();
            settings.SetDefaultDpiLevelCommand.Execute(settings.DpiConfigureOutputAction.DpiLevels.Last());

            var dpi = game.ProfileActivatedActionMapping.ActionMappingItem.ActivationOutputActionItems.OfType<ZMouseConfig.OutputActionItems.DpiConfigureOutputActionItem>().Single();
            Assert.Equal(2, dpi.Levels.Count);
            Assert.Equal(1, dpi.DefaultLevelIndex);
        }

        [Fact]
        public void TheProfileSelectPopupConfirmsTheAcceptedProfilesOrNone()
        {
            _profiles.AddProfile("Game");
            var game = _profiles.RootProfile.SubProfiles.Single();
            var finished = 0;
            var confirmation = new ProfileSelectConfirmation
            {
                PossibleProfiles = { new ProfileAcceptPair { Profile = _profiles.RootProfile }, new ProfileAcceptPair { Profile = game } }
            };
            var popup = new ProfileSelectPopupViewModel { Notification = confirmation, FinishInteraction = () => finished++ };

            // Only Game is accepted, so Accept confirms with Game alone and not the root profile;
            // Accept and Cancel each call FinishInteraction once, so the count goes 1 and then 2.
            confirmation.PossibleProfiles[1].Accepted = true;
            popup.AcceptCommand.Execute();

            Assert.True(confirmation.Confirmed);
            Assert.Same(game, confirmation.ConfirmedProfiles.Single());
            Assert.Equal(1, finished);

            popup.CancelCommand.Execute();

            Assert.False(confirmation.Confirmed);
            Assert.Equal(2, finished);
        }

        [Fact]
        public void ProfileNamesMustBeGivenShortAndUnique()
        {
            _profiles.AddProfile("Game");

            // Whitespace only, 26 characters, and a name already used under the root are all
            // refused, while the 4-character Work is accepted.
            Assert.False(_profiles.IsValidProfileName(" ", _profiles.RootProfile));
            Assert.False(_profiles.IsValidProfileName("A name far too long for it", _profiles.RootProfile));
            Assert.False(_profiles.IsValidProfileName("Game", _profiles.RootProfile));
            Assert.True(_profiles.IsValidProfileName("Work", _profiles.RootProfile));
        }

        [Fact]
        public void ConfigurationIsExportedAndImportedBack()
        {
            var file = Path.Combine(_folder, "export.cfg");
            // The group is added straight to the configuration model, skipping the profile
            // service, to check the file round trip alone.
            _configuration.Configuration.UserConfiguration.RootProfile.Groups.Add(new ZMouseConfig.Items.UserConfigurationGroupItem { Name = "Game" });

            _configuration.WriteConfiguration(file);
            var imported = _configuration.ReadImportConfiguration(file);

            Assert.Equal("Game", imported.UserConfiguration.RootProfile.Groups.Single().Name);
            // Equal GetBytes results show that writing and reading back changes nothing in the
            // user configuration.
            Assert.Equal(_configuration.Configuration.UserConfiguration.GetBytes(), imported.UserConfiguration.GetBytes());
        }

        [Fact]
        public void ASubProfileImportedWithoutItsParentIsKeptWhenTheCurrentProfilesAreCleared()
        {
            var file = Path.Combine(_folder, "export.cfg");
            var game = new UserConfigurationGroupItem { Name = "Game" };
            game.Groups.Add(new UserConfigurationGroupItem { Name = "Sniper" });
            _configuration.Configuration.UserConfiguration.RootProfile.Groups.Add(game);
            _configuration.WriteConfiguration(file);

            // Builds a profile tree from the imported root, then imports only the root and Sniper,
            // without Sniper's parent Game.
            var importRoot = _profiles.Create(_configuration.ReadImportConfiguration(file).UserConfiguration.RootProfile, true);
            var sniper = importRoot.SubProfiles.Single().SubProfiles.Single();
            _configuration.LoadImportConfiguration(file, new List<Profile> { importRoot, sniper }, true);

            // With the true flag the current profiles are dropped, and Sniper ends up as the only
            // group under the root.
            Assert.Equal("Sniper", _configuration.Configuration.UserConfiguration.RootProfile.Groups.Single().Name);
        }

        [Fact]
        public void ABadFileIsRefusedAndSetAside()
        {
            var file = Path.Combine(_folder, "broken.cfg");
            // File.WriteAllText fails when the folder is missing, and nothing earlier in this test
            // has written to it.
            Directory.CreateDirectory(_folder);
            // A first line followed by text that is not valid JSON.
            File.WriteAllText(file, "json,2,1\n{ not json");

            Assert.ThrowsAny<Exception>(() => _configuration.ReadImportConfiguration(file));
            Assert.False(File.Exists(file));
            // After the failed read nothing remains at the original path, yet the folder still
            // holds exactly one file.
            Assert.Single(Directory.GetFiles(_folder));
        }
    }
}
