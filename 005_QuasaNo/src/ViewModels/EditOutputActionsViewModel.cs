/*
 * Edits one of an action mapping's two output action lists, activation or deactivation, and the
 * IsEditingActivationOutputs flag decides which one OutputActions returns. Assigning ActionMapping
 * detaches handlers from the old list, prepares each output action with data from the main window
 * view model and from the mapping's input action, then attaches a collection handler and a handler
 * for each item's IsValid. Navigation sets the flag before the mapping and leaves the editor when
 * the selected profile changes. On leaving, the handlers are detached and invalid entries and
 * surplus do-nothing entries are pruned. Commands add, delete or retype entries, and adding is
 * enabled only while IsAllowedToAddNewOutputAction holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using QuasaNo.Models;
using QuasaNo.Models.CompositeOutputActions;
using ZMouseConfig;
using ZMouseConfig.Items;
using InputActionEnums = ZMouseConfig.InputActionEnums;
using OutputActionEnums = ZMouseConfig.OutputActionEnums;
using OutputActionItems = ZMouseConfig.OutputActionItems;
using SubTypes = ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure.Models;
using ZMouseUI.WpfInfrastructure.Models.InputActions;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.ViewModels
{
    public class EditOutputActionsViewModel : BindableBase, IConfirmNavigationRequest
    {
        protected readonly IEventAggregator EventAggregator;
        protected readonly IRegionManager RegionManager;
        private ActionMapping _actionMapping;
        private bool _isEditingActivationOutputs;
        /// <summary>
        /// Holds the edited mapping and its predecessors, ordered from the root to the current
        /// mapping.
        /// </summary>
        private ICollection<ActionMapping> _actionMappingChain;
        private readonly static log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private MainWindowViewModel _mainWindowViewModel;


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

        public ICollection<ActionMapping> ActionMappingChain
        {
            get
            {
                return _actionMappingChain;
            }
            set
            {
                SetProperty(ref _actionMappingChain, value);
            }
        }

        /// <summary>
        /// Re-evaluated on every read from the flag and the current mapping, and null while no
        /// mapping is set.
        /// </summary>
        public OutputActionObservableCollection OutputActions
        {
            get
            {
                return IsEditingActivationOutputs ? ActionMapping?.ActivationOutputActions : ActionMapping?.DeactivationOutputActions;
            }
        }

        /// <summary>
        /// Names the ActionMapping property behind OutputActions, for example
        /// ActivationOutputActions when the flag is true.
        /// </summary>
        public string OutputActionsPropertyName
        {
            get
            {
                return IsEditingActivationOutputs ? nameof(ActionMapping.ActivationOutputActions) : nameof(ActionMapping.DeactivationOutputActions);
            }
        }

        public ActionMapping ActionMapping
        {
            get { return _actionMapping; }
            set
            {
                if (_actionMapping != null)
                {
                    RemoveOutputActionsEventHandlers();  // Remove handler from "old" _outputActions
                }

                // Assigned only after detaching, because OutputActions reads this field; assigning
                // first would take the handlers off the new list instead of the old one.
                _actionMapping = value;

                if (_actionMapping != null)
                {
                    // Prepares the entries already in the list; entries added later are prepared
                    // through OutputActionsOnCollectionChanged.
                    SetUpOutputActions();
                    CollectionChangedEventManager.AddHandler(OutputActions, OutputActionsOnCollectionChanged);

                    ActionMappingChain = GetActionMappingHierarchy();
                    OnPropertyChanged(nameof(OutputActions));
                    OnPropertyChanged(nameof(IsAllowedToAddNewOutputAction));
                    OnPropertyChanged(nameof(BlockFurtherOutputs));
                }
                OnPropertyChanged(nameof(HasActionMapping));
            }
        }

        public bool HasActionMapping
        {
            get { return ActionMapping != null; }
        }

        public bool HasNoDoNothingOutputActions
        {
            // True when the list is null or has no DoNothing entry; for example, [Keyboard,
            // DoNothing] counts 1 and gives false.
            get { return (OutputActions?.Count(oa => oa.SpecificOutputActionItem.TypeId == OutputActionEnums.OutputActionTypeId.DoNothing) ?? 0) == 0; }
        }

        public bool AreAllOutputActionsValid
        {
            // An empty or null list counts as valid.
            get { return OutputActions?.All(oa => oa.SpecificOutputActionItem.IsValid) ?? true; }
        }

        /// <summary>
        /// Both conditions must hold, so a single invalid entry or a single DoNothing entry
        /// disables adding.
        /// </summary>
        public bool IsAllowedToAddNewOutputAction
        {
            get { return HasNoDoNothingOutputActions && AreAllOutputActionsValid; }
        }

        public DelegateCommand<OutputAction> DeleteOutputActionCommand
        {
            get;
        }

        public DelegateCommand<OutputAction> ChangeOutputActionTypeCommand
        {
            get;
        }

        public DelegateCommand AddNewOutputActionCommand
        {
            get;
        }

        public DelegateCommand<ActionMapping> ChangeActionMappingCommand
        {
            get;
        }

        public DelegateCommand NavigateToActionMappingsViewCommand
        {
            get;
        }

        public InteractionRequest<Confirmation> ConfirmInvalidOutputActionInteractionRequest
        {
            get; 
        }

        public bool BlockFurtherOutputs
        {
            // The flag lives on the mapping itself; without a mapping, reads return false and
            // writes are dropped.
            get { return ActionMapping?.ShouldBlockOnDeactivation ?? false; }
            set
            {
                if (ActionMapping != null)
                    ActionMapping.ShouldBlockOnDeactivation = value;
            }
        }
        public EditOutputActionsViewModel(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            ConfirmInvalidOutputActionInteractionRequest = new InteractionRequest<Confirmation>();
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            DeleteOutputActionCommand = new DelegateCommand<OutputAction>(DeleteOutputAction);
            ChangeOutputActionTypeCommand = new DelegateCommand<OutputAction>(ChangeOutputActionType);
            // ObservesCanExecute re-queries CanExecute whenever IsAllowedToAddNewOutputAction
            // raises a change, which is why the handlers below raise that name.
            AddNewOutputActionCommand = new DelegateCommand(AddNewOutputAction).ObservesCanExecute(x => IsAllowedToAddNewOutputAction);
            ChangeActionMappingCommand = new DelegateCommand<ActionMapping>(ChangeActionMapping);
            NavigateToActionMappingsViewCommand = new DelegateCommand(NavigateToActionMappingsView);

            // The main region's context must be a MainWindowViewModel, or this cast throws.
            MainWindowViewModel = (MainWindowViewModel)regionManager.Regions[MainRegionName].Context;
        }

        protected void NavigateToActionMappingsView()
        {
            // Publishes a request by view name; the subscriber of the event carries out the
            // navigation.
            var navigationRequest = new NavigationRequest { ViewName = @"ActionMappingsView" };
            EventAggregator.GetEvent<NavigationRequestedEvent>().Publish(navigationRequest);
        }

        private ICollection<ActionMapping> GetActionMappingHierarchy()
        {
            List<ActionMapping> actionMappingHierarchy = new List<ActionMapping>();
            // Follows Predecessor links until reaching null; for example, C whose predecessor is
            // B, whose predecessor is A, collects [C, B, A].
            for (var actionMappingParent = ActionMapping; actionMappingParent != null; actionMappingParent = actionMappingParent.Predecessor)
            {
                actionMappingHierarchy.Add(actionMappingParent);
            }

            // Reversed so the root comes first, giving [A, B, C] in that example.
            actionMappingHierarchy.Reverse();

            return actionMappingHierarchy;
        }

        private void OutputActionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only items arriving in an Add notification are set up here; every other change just
            // re-raises the two properties.
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (OutputAction outputAction in notifyCollectionChangedEventArgs.NewItems)
                {
                    SetUpOutputAction(outputAction);
                }
            }
            OnPropertyChanged(nameof(OutputActions));
            OnPropertyChanged(nameof(IsAllowedToAddNewOutputAction));
        }

        private void SetUpOutputActions()
        {
            foreach (OutputAction outputAction in OutputActions)
            {
                SetUpOutputAction(outputAction);
            }
        }

        /// <summary>
        /// Each type check is independent, and an action matching none of them only gets the
        /// IsValid handler at the end.
        /// </summary>
        private void SetUpOutputAction(ZMouseUI.WpfInfrastructure.Models.OutputActions.OutputAction outputAction)
        {
            DpiAndTrackingCompositeOutputAction dpiAndTrackingCompositeOutputAction = outputAction as DpiAndTrackingCompositeOutputAction;
            if (dpiAndTrackingCompositeOutputAction != null)
            {
                dpiAndTrackingCompositeOutputAction.DpiSelectOutputAction.DpiLevels = this.MainWindowViewModel.GetSelectedProfileDpiLevels();
            }

            RepeatWaitStopCompositeOutputAction repeatWaitStopCompositeOutputAction = outputAction as RepeatWaitStopCompositeOutputAction;
            if (repeatWaitStopCompositeOutputAction != null)
            {
                // The indexes depend on the action's position at setup time, so they reflect the
                // list as it stood then.
                repeatWaitStopCompositeOutputAction.GoToOutputActionOutputAction.Indexes = GetPrecedingOutputActionIndexes(repeatWaitStopCompositeOutputAction);
                repeatWaitStopCompositeOutputAction.StopLoopingOutputAction.RepeatLoops = this.MainWindowViewModel.RepeatLoops;
            }

            ProfilesAndSettingsCompositeOutputAction profilesAndSettingsCompositeOutputAction = outputAction as ProfilesAndSettingsCompositeOutputAction;
            if (profilesAndSettingsCompositeOutputAction != null)
            {
                profilesAndSettingsCompositeOutputAction.ProfileJumpIds = this.MainWindowViewModel.ProfileJumpIds;
            }

            AnalogGameControllerOutputAction analogGameControllerOutputAction = outputAction as AnalogGameControllerOutputAction;
            if (analogGameControllerOutputAction != null)
            {
                var angleInputAction = ActionMapping.InputAction as AngleInputAction;
                if (angleInputAction != null)
                {
                    // LeftRight maps to LeftRight and UpDown maps to UpDown; any other angle axis
                    // maps to LeftRightAnd.
                    analogGameControllerOutputAction.JoystickStickOutputAction.Axis = angleInputAction.Axis == InputActionEnums.AngleAxis.LeftRight ? OutputActionEnums.JoystickStickAxis.LeftRight
                                                                               : angleInputAction.Axis == InputActionEnums.AngleAxis.UpDown ? OutputActionEnums.JoystickStickAxis.UpDown
                                                                               : OutputActionEnums.JoystickStickAxis.LeftRightAnd;
                }
            }

            MouseClicksAndScrollingCompositeOutputAction mouseClicksAndScrollingCompositeOutputAction = outputAction as MouseClicksAndScrollingCompositeOutputAction;
            if (mouseClicksAndScrollingCompositeOutputAction != null)
            {
                // A Jsr data type selects the Jsr scroll option; every other data type selects
                // Thumb.
                mouseClicksAndScrollingCompositeOutputAction.MouseScrollOutputAction.ScrollOption = ActionMapping.InputAction.SpecificInputActionType.DataType == SubTypes.DataType.Jsr ? OutputActionEnums.ScrollOption.Jsr
                                                                                            : OutputActionEnums.ScrollOption.Thumb;
            }

            // Filtered to IsValid changes, so OnIsValidChanged runs only when validity changes.
            PropertyChangedEventManager.AddHandler(outputAction, OnIsValidChanged, "IsValid");
        }

        private List<byte> GetPrecedingOutputActionIndexes(RepeatWaitStopCompositeOutputAction repeatWaitStopCompositeOutputAction)
        {
            // Counts the entries before the given action, or all entries if the action is not in
            // the list.
            int index = OutputActions
                .TakeWhile(oa => oa != repeatWaitStopCompositeOutputAction)
                .ToList()
                .Count;

            // Yields indexes from 1 up to that count; for example, 3 preceding entries give [1, 2,
            // 3], and a first position gives an empty list. More than 255 would make
            // Convert.ToByte throw OverflowException.
            return Enumerable.Range(1, index).Select(Convert.ToByte).ToList();
        }

        /// <summary>
        /// Callers must ensure OutputActions is not null. The final notification lets the add
        /// command re-check its state.
        /// </summary>
        private void RemoveOutputActionsEventHandlers()
        {
            CollectionChangedEventManager.RemoveHandler(OutputActions, OutputActionsOnCollectionChanged);
            foreach (OutputAction outputAction in OutputActions)
            {
                PropertyChangedEventManager.RemoveHandler(outputAction, OnIsValidChanged, "IsValid");
            }
            OnPropertyChanged(nameof(IsAllowedToAddNewOutputAction));
        }

        private void OnIsValidChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Raised first on every validity change so the add command's CanExecute is
            // re-evaluated.
            OnPropertyChanged(nameof(IsAllowedToAddNewOutputAction));

            var keyboardOutputAction = sender as OutputAction;
            if (keyboardOutputAction is KeyboardAndMediaCompositeOutputAction
                && keyboardOutputAction.SpecificOutputActionItem.TypeId == OutputActionEnums.OutputActionTypeId.KeyboardAndMedia)
            {
                var keyCodeItem = (keyboardOutputAction as KeyboardAndMediaCompositeOutputAction).KeyboardKeyOutputAction;

                // If output action being validated is a keyboard output action, is checed to be down and is valid,
                // create a new keyboard output action (check to be released) with the same key code and add it to the collection if there isn't one
                if (keyCodeItem.TransitionType == OutputActionItems.ButtonState.Checked
                    && keyCodeItem.IsValid
                    && !OutputActions.Any(oa => oa is KeyboardAndMediaCompositeOutputAction
                                                && oa.SpecificOutputActionItem.TypeId == OutputActionEnums.OutputActionTypeId.KeyboardAndMedia
                                                && (oa as KeyboardAndMediaCompositeOutputAction).KeyboardKeyOutputAction.TransitionType ==
                                                OutputActionItems.ButtonState.Unchecked
                                                && (oa as KeyboardAndMediaCompositeOutputAction).KeyboardKeyOutputAction.KeyCode == keyCodeItem.KeyCode))
                {
                    // The release entry is built through the same factory as other composites, so
                    // it is tied to the current mapping.
                    KeyboardAndMediaCompositeOutputAction keyboardAndMediaCompositeOutputAction =
                        CreateCompositeOutputAction(OutputActionItem.Create(OutputActionEnums.OutputActionTypeId.KeyboardAndMedia)) as KeyboardAndMediaCompositeOutputAction;
                    keyboardAndMediaCompositeOutputAction.KeyboardKeyOutputAction.KeyCode = keyCodeItem.KeyCode;
                    keyboardAndMediaCompositeOutputAction.UpdateKeyCodesSourceFromKeyCode();
                    // Set to Unchecked before adding, so when this entry is validated it cannot
                    // trigger another automatic addition.
                    keyboardAndMediaCompositeOutputAction.KeyboardKeyOutputAction.TransitionType = OutputActionItems.ButtonState.Unchecked;
                    // Adding goes through the collection, so OutputActionsOnCollectionChanged sets
                    // up the new entry and attaches its IsValid handler.
                    AddOutputAction(keyboardAndMediaCompositeOutputAction);
                }
            }
        }

        /// <summary>
        /// The two overloads differ only in how the inner OutputAction is created; both wrap it in
        /// a composite bound to the current ActionMapping.
        /// </summary>
        public OutputAction CreateCompositeOutputAction(UserOutputType userOutputType)
        {
            return CompositeOutputAction.CreateComposite(ActionMapping, OutputAction.Create(userOutputType));
        }

        public OutputAction CreateCompositeOutputAction(OutputActionItem outputActionItem)
        {
            return CompositeOutputAction.CreateComposite(ActionMapping, OutputAction.Create(outputActionItem));
        }

        /// <summary>
        /// Switching to another mapping always opens its activation list.
        /// </summary>
        private void ChangeActionMapping(ActionMapping actionMapping)
        {
            ActionMapping = null; // takes the handlers off the old mapping's list while the flag still names it
            IsEditingActivationOutputs = true;
            ActionMapping = actionMapping;
        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            bool isEditingActivationOutputs;
            // If parsing fails, the flag keeps its previous value. The flag is set before
            // ActionMapping because the mapping setter reads OutputActions through it.
            if (bool.TryParse(navigationContext.Parameters[@"EditActivationOutputs"].ToString(), out isEditingActivationOutputs))
            {
                IsEditingActivationOutputs = isEditingActivationOutputs;
            }
            else
            {
                Log.Error("Navigated to EditOutputActionsView without passing a bool for editing activation outputs.");
            }
            // A missing parameter, or one of another type, gives null, which sends the view back
            // to the mappings list below.
            ActionMapping = navigationContext.Parameters[@"ActionMapping"] as ActionMapping;
            // Attached even when the view leaves again at once; OnNavigatedFrom removes it.
            PropertyChangedEventManager.AddHandler(MainWindowViewModel, OnSelectedProfileChanged, nameof(MainWindowViewModel.SelectedProfile));
            if (ActionMapping == null)
            {
                NavigateToActionMappingsView();
            }
        }

        private void OnSelectedProfileChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Any change of selected profile leaves the editor, since the mapping being edited
            // belongs to the previous profile.
            NavigateToActionMappingsView();
        }

        public bool IsEditingActivationOutputs
        {
            get { return _isEditingActivationOutputs; }
            set { SetProperty(ref _isEditingActivationOutputs, value); }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Handlers are detached before pruning, so the removals below do not reach
            // OutputActionsOnCollectionChanged.
            PropertyChangedEventManager.RemoveHandler(MainWindowViewModel, OnSelectedProfileChanged, nameof(MainWindowViewModel.SelectedProfile));
            if (OutputActions != null)
            {
                RemoveOutputActionsEventHandlers();
            }
            if (ActionMapping != null)
            {
                RemoveInvalidAndExtraDoNothingOutputActions();
            }
        }

        private void RemoveInvalidAndExtraDoNothingOutputActions()
        {
            // If an output action is not valid or does nothing and there are other possibly valid output actions, remove it
            foreach (OutputAction outputAction in OutputActions.ToList())
            {
                // Count is read from the live list on each pass; for example, [DoNothing,
                // DoNothing] loses the first entry (count 2) and keeps the second (count 1), while
                // a lone invalid entry is removed even if it is the last one.
                if (!outputAction.SpecificOutputActionItem.IsValid
                    || (outputAction.SpecificOutputActionItem.TypeId == OutputActionEnums.OutputActionTypeId.DoNothing
                    && OutputActions.Count > 1))
                {
                    OutputActions.Remove(outputAction);
                }
            }
        }

        public void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            // Always lets navigation continue immediately.
            continuationCallback.Invoke(true);
        }

        private void AddOutputAction(OutputAction outputAction)
        {
            OutputActions.Add(outputAction);
        }

        private void DeleteOutputAction(OutputAction outputAction)
        {
            // The last entry is replaced with a DoNothing entry rather than removed, so deleting
            // never empties the list.
            if (OutputActions.Count == 1)
            {
                ActionMapping?.ReplaceOutputAction(OutputActions, outputAction, CreateCompositeOutputAction(OutputActionItem.Create(OutputActionEnums.OutputActionTypeId.DoNothing)));
            }
            else
            {
                OutputActions.Remove(outputAction);
            }
        }

        private void ChangeOutputActionType(OutputAction outputAction)
        {
            // Without a requested type, the entry is left unchanged.
            if (outputAction.DesiredOutputActionTypeId == null)
            {
                return;
            }
            CompositeOutputAction compositeOutputAction = CreateCompositeOutputAction(OutputActionItem.Create((OutputActionEnums.OutputActionTypeId)outputAction.DesiredOutputActionTypeId)) as CompositeOutputAction;

            // A new DoNothing composite has its item marked as selected.
            if (compositeOutputAction.SpecificOutputActionItem.TypeId == OutputActionEnums.OutputActionTypeId.DoNothing)
            {
                (compositeOutputAction as DoNothingCompositeOutputAction).DoNothingOutputAction.IsSelected = true;
            }

            // Copies the requested type from the composite's selected part onto the composite.
            compositeOutputAction.DesiredOutputActionTypeId = compositeOutputAction.SelectedOutputAction.DesiredOutputActionTypeId;
            // Set up before insertion, because OutputActionsOnCollectionChanged sets up only items
            // that arrive through an Add notification.
            SetUpOutputAction(compositeOutputAction);
            ActionMapping?.ReplaceOutputAction(OutputActions, outputAction, compositeOutputAction);
        }

        private void AddNewOutputAction()
        {
            // New entries start as DoNothing, which makes HasNoDoNothingOutputActions false, so
            // the add command stays disabled until that entry's type is changed.
            OutputAction newOutputAction = CreateCompositeOutputAction(OutputActionItem.Create(OutputActionEnums.OutputActionTypeId.DoNothing));
            AddOutputAction(newOutputAction);
        }
    }
}
