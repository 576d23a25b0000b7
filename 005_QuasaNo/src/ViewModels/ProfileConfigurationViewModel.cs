/*
 * View model for editing the actions a profile runs when it is activated. On navigation, on a
 * selected-profile change and after the add or remove commands, it reloads the selected profile's
 * ProfileActivatedActionMapping, wraps its activation actions in ExtraProfileChangedOutputActions
 * and pulls the typed actions out of their composite containers into bindable properties. A weak
 * collection-changed handler on OutputActions re-runs that extraction whenever the list changes.
 * The add command creates an override mapping from the global defaults. The remove command deletes
 * that mapping only after the user confirms.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using QuasaNo.Events;
using QuasaNo.Factories;
using QuasaNo.Models;
using QuasaNo.Models.CompositeOutputActions;
using QuasaNo.Services;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure.Models;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.ViewModels
{
    public class ProfileConfigurationViewModel : EditOutputActionsViewModel
    {
        private readonly IProfileService _profileService;
        private readonly IActionMappingFactory _actionMappingFactory;

        private ClickConfigureOutputAction _clickConfigureOutputAction;
        private DpiConfigureOutputAction _dpiConfigureOutputAction;
        private SubSetObservableCollection<OutputAction> _extraProfileChangedOutputActions;
        private GameDeviceSelectOutputAction _gameDeviceSelectOutputAction;
        private LedSetOutputAction _ledSetOutputAction;
        private LiftOffSelectOutputAction _liftOffSelectOutputAction;
        private OledSetOutputAction _oledSetOutputAction;

        public DpiConfigureOutputAction DpiConfigureOutputAction
        {
            get { return _dpiConfigureOutputAction; }
            set { SetProperty(ref _dpiConfigureOutputAction, value); }
        }

        public LedSetOutputAction LedSetOutputAction
        {
            get { return _ledSetOutputAction; }
            set
            {
                // The reference check means assigning the same instance again adds no second
                // handler and raises no notification.
                if (_ledSetOutputAction != value)
                {
                    _ledSetOutputAction = value;
                    if (_ledSetOutputAction != null)
                    {
                        // A weak handler that fires only for changes to Colour1ColorBrush. It then
                        // publishes the brush of whichever LedSetOutputAction is current at that
                        // moment, not of the sender.
                        PropertyChangedEventManager.AddHandler(_ledSetOutputAction,
                            (sender, args) => { EventAggregator.GetEvent<LogoColourChangedEvent>().Publish(LedSetOutputAction.Colour1ColorBrush); },
                                                               "Colour1ColorBrush");
                    }
                    OnPropertyChanged("LedSetOutputAction");
                }
            }
        }

        public OledSetOutputAction OledSetOutputAction
        {
            get { return _oledSetOutputAction; }
            set { SetProperty(ref _oledSetOutputAction, value); }
        }

        public LiftOffSelectOutputAction LiftOffSelectOutputAction
        {
            get { return _liftOffSelectOutputAction; }
            set { SetProperty(ref _liftOffSelectOutputAction, value); }
        }

        public GameDeviceSelectOutputAction GameDeviceSelectOutputAction
        {
            get { return _gameDeviceSelectOutputAction; }
            set { SetProperty(ref _gameDeviceSelectOutputAction, value); }
        }

        public ClickConfigureOutputAction ClickConfigureOutputAction
        {
            get { return _clickConfigureOutputAction; }
            set { SetProperty(ref _clickConfigureOutputAction, value); }
        }

        /// <summary>
        /// Computed on every read with no backing field, so UpdateActionMappingAndOutputActions
        /// raises its change notification by hand.
        /// </summary>
        public Profile ParentProfile
        {
            get { return _profileService.GetParentProfile(MainWindowViewModel.SelectedProfile); }
        }

        public InteractionRequest<Confirmation> ConfirmRemoveOverridingMappingsInteractionRequest { get; private set; }

        public DelegateCommand<ObservableDpiValue> SetDefaultDpiLevelCommand { get; private set; }
        public DelegateCommand AddOverrideActionMappingCommand { get; private set; }
        public DelegateCommand RemoveOverrideActionMappingCommand { get; private set; }

        public SubSetObservableCollection<OutputAction> ExtraProfileChangedOutputActions
        {
            get { return _extraProfileChangedOutputActions; }
            private set { _extraProfileChangedOutputActions = value; }
        }

        /// <summary>
        /// Subscribes to profile changes and builds the commands. ExtraProfileChangedOutputActions
        /// starts with no wrapped collection until a mapping is loaded.
        /// </summary>
        public ProfileConfigurationViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IProfileService profileService,
            IActionMappingFactory actionMappingFactory) : base(regionManager, eventAggregator)
        {
            _profileService = profileService;
            _actionMappingFactory = actionMappingFactory;

            ConfirmRemoveOverridingMappingsInteractionRequest = new InteractionRequest<Confirmation>();

            SetDefaultDpiLevelCommand = new DelegateCommand<ObservableDpiValue>(SetDefaultDpiLevel);

            AddOverrideActionMappingCommand = new DelegateCommand(AddOverrideActionMapping);
            RemoveOverrideActionMappingCommand = new DelegateCommand(RemoveOverrideActionMapping);
            eventAggregator.GetEvent<SelectedProfileChangedEvent>().Subscribe(SelectedProfileChanged);

            _extraProfileChangedOutputActions = new SubSetObservableCollection<OutputAction>(null, 5);
        }

        /// <summary>
        /// Cleans the current list before switching mappings, so the outgoing mapping's invalid or
        /// surplus do-nothing entries are removed first.
        /// </summary>
        private void SelectedProfileChanged()
        {
            RemoveInvalidAndExtraDoNothingOutputActions();
            UpdateActionMappingAndOutputActions();
        }

        /// <summary>
        /// Removes every action whose item is invalid, and each do-nothing action while more than
        /// one action remains. The count is re-read after each removal: with [DoNothing, DoNothing]
        /// the first goes (count 2) and the second stays (count 1), while [DoNothing, X] loses the
        /// DoNothing.
        /// </summary>
        private void RemoveInvalidAndExtraDoNothingOutputActions()
        {
            if (OutputActions != null)
            {
                // Iterates a snapshot from ToList because removing from the live collection while
                // enumerating it would throw.
                foreach (var outputAction in OutputActions.ToList())
                {
                    if (!outputAction.SpecificOutputActionItem.IsValid ||
                        (outputAction.SpecificOutputActionItem.TypeId == ZMouseConfig.OutputActionEnums.OutputActionTypeId.DoNothing &&
                         OutputActions.Count > 1))
                    {
                        OutputActions.Remove(outputAction);
                    }
                }
            }
        }


        private void RemoveOverrideActionMapping()
        {
            // The clear happens inside the callback, so nothing changes unless the dialog returns
            // Confirmed.
            ConfirmRemoveOverridingMappingsInteractionRequest.Raise(
                new CustomButtonConfirmation
                {
                    Content = DisplayStrings.AreYouSureYouWishToClearTheseMappingsLabel,
                    Title = string.Empty,
                },
                (c) =>
                {
                    if (!c.Confirmed) return;
                    MainWindowViewModel.SelectedProfile.RemoveActionMapping(
                        MainWindowViewModel.SelectedProfile.ProfileActivatedActionMapping);
                    // Drops the wrapped list before reloading, so the wrapper no longer points at
                    // the removed mapping's actions.
                    ExtraProfileChangedOutputActions.ChangeWrappedCollection(null);
                    UpdateActionMappingAndOutputActions();
                });
        }


        /// <summary>
        /// Builds the override from a clone of the global default's item rather than the item
        /// itself, attaches it to the selected profile and then reloads so the new mapping's
        /// actions are shown.
        /// </summary>
        private void AddOverrideActionMapping()
        {
            MainWindowViewModel.SelectedProfile.AddActionMapping(
                _actionMappingFactory.Create(
                    _profileService.GlobalDefaults.ProfileActivatedActionMapping.ActionMappingItem.Clone(),
                    MainWindowViewModel.SelectedProfile));
            UpdateActionMappingAndOutputActions();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Set before the reload so the base view model is in activation-output editing mode
            // when the actions arrive.
            IsEditingActivationOutputs = true;
            UpdateActionMappingAndOutputActions();
        }

        /// <summary>
        /// Reloads from the selected profile. The handler is detached before ActionMapping is
        /// reassigned and attached afterwards, so repeated reloads do not stack handlers. With no
        /// mapping, the wrapper is cleared and the method returns before attaching any handler or
        /// extracting actions.
        /// </summary>
        private void UpdateActionMappingAndOutputActions()
        {
            OnPropertyChanged("ParentProfile");
            if (OutputActions != null)
            {
                CollectionChangedEventManager.RemoveHandler(OutputActions, OnOutputActionsChanged);
            }
            ActionMapping = MainWindowViewModel.SelectedProfile.ProfileActivatedActionMapping;
            if (ActionMapping == null)
            {
                ExtraProfileChangedOutputActions.ChangeWrappedCollection(null);
                return;
            }
            ExtraProfileChangedOutputActions.ChangeWrappedCollection(ActionMapping.ActivationOutputActions);

            // A weak manager subscription, so this view model does not keep the collection's
            // listener list holding it.
            CollectionChangedEventManager.AddHandler(OutputActions, OnOutputActionsChanged);

            UpdateOutputActions();
        }

        /// <summary>
        /// Any add, remove or replace in the list re-derives every typed property, because the
        /// composite that held a given action may have been replaced.
        /// </summary>
        private void OnOutputActionsChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            UpdateOutputActions();
        }

        /// <summary>
        /// Requires a non-null ActionMapping whose activation actions contain each composite type
        /// sought. First throws InvalidOperationException when one is missing. The two
        /// OledScreenAndLogoBacklight lookups share a composite type and are told apart only by
        /// TypeId: LedSet for the logo backlight and OledSet for the screen.
        /// </summary>
        private void UpdateOutputActions()
        {
            var dpiConfigureCompositeOutputAction = (DpiConfigureCompositeOutputAction) ActionMapping.ActivationOutputActions.First(
                    (oa) => oa is DpiConfigureCompositeOutputAction);
            DpiConfigureOutputAction = dpiConfigureCompositeOutputAction.DpiConfigureOutputAction;

            var ledSetOutputActionComposite = (OledScreenAndLogoBacklightCompositeOutputAction) ActionMapping.ActivationOutputActions.First(
                oa => oa is OledScreenAndLogoBacklightCompositeOutputAction &&
                 oa.SpecificOutputActionItem.TypeId == ZMouseConfig.OutputActionEnums.OutputActionTypeId.LedSet);
            // Going through the LedSetOutputAction setter, not a plain field write, is what hooks
            // the colour-change publication.
            LedSetOutputAction = ledSetOutputActionComposite.LedSetOutputAction;

            var oledSetOutputActionComposite = (OledScreenAndLogoBacklightCompositeOutputAction) ActionMapping.ActivationOutputActions.First(
                oa => oa is OledScreenAndLogoBacklightCompositeOutputAction &&
                 oa.SpecificOutputActionItem.TypeId == ZMouseConfig.OutputActionEnums.OutputActionTypeId.OledSet);
            OledSetOutputAction = oledSetOutputActionComposite.OledSetOutputAction;

            var dpiAndTrackingCompositeOutputAction = (DpiAndTrackingCompositeOutputAction) ActionMapping.ActivationOutputActions.First(
                    (oa) => oa is DpiAndTrackingCompositeOutputAction);
            LiftOffSelectOutputAction = dpiAndTrackingCompositeOutputAction.LiftOffSelectOutputAction;

            var gameDeviceSelectCompositeOutputAction = (GameDeviceSelectCompositeOutputAction)
                                                         ActionMapping.ActivationOutputActions.First((oa) => oa is GameDeviceSelectCompositeOutputAction);
            GameDeviceSelectOutputAction = gameDeviceSelectCompositeOutputAction.GameDeviceSelectOutputAction;

            // The wrapper instance is not replaced and its setter raises nothing, so this explicit
            // notification makes bindings re-read it.
            OnPropertyChanged("ExtraProfileChangedOutputActions");
        }

        #region Command implementations


        /// <summary>
        /// Works only after UpdateOutputActions has filled DpiConfigureOutputAction. Before that
        /// the property is null and the assignment throws.
        /// </summary>
        private void SetDefaultDpiLevel(ObservableDpiValue dpiValue)
        {
            DpiConfigureOutputAction.DefaultLevel = dpiValue;
        }
        #endregion
    }
}
