/*
 * Wraps one ActionMappingItem, meaning an input action with its activation outputs, deactivation
 * outputs and child mappings, as a bindable model for the UI. Assigning ActionMappingItem rebuilds
 * the live InputAction and two OutputActionObservableCollection wrappers, and hooks weak change
 * handlers to them. Those handlers, and most property notifications, publish
 * ConfigurationChangedEvent through EventAggregator. Input editing works on EditableInputAction, a
 * separate working copy, inside the dialog opened through WindowService. The save commands commit
 * that copy either to this mapping or to a new child item. Output editing is requested by
 * publishing a navigation event rather than by opening a dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using QuasaNo.Events;
using QuasaNo.Factories;
using QuasaNo.Models.CompositeOutputActions;
using QuasaNo.Services;
using QuasaNo.ViewModels;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Events;
using ZMouseUI.WpfInfrastructure.Models;
using ZMouseUI.WpfInfrastructure.Models.InputActions;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;
using static ZMouseUI.WpfInfrastructure.UiConstants;

namespace QuasaNo.Models
{
  public class ActionMapping : BindableBaseExtender
  {
    private readonly IActionMappingFactory _actionMappingFactory;
    private readonly IRegionManager _regionManager;
    /// <summary>
    /// Starts as an empty item so the InputAction setter can write InputActionType even before a
    /// real item is assigned.
    /// </summary>
    private ActionMappingItem _actionMappingItem = new ActionMappingItem();
    /// <summary>
    /// Public field rather than property; every configuration and navigation event in this class is
    /// published through it.
    /// </summary>
    public IEventAggregator EventAggregator;
    private InputAction _editableInputAction;
    private InputAction _inputAction;

    /// <summary>
    /// One-shot flag: the next Add to either output collection clears it and publishes
    /// GoToOutputActionOutputActionChangedEvent.
    /// </summary>
    public bool ShouldRaiseGoToOutputActionOutputActionChangedEvent { get; set; }

    /// <summary>
    /// Begins as the full list; CheckDataTypeCompatibility narrows it whenever the input action
    /// changes.
    /// </summary>
    private List<OutputActionTypeItem> _outputActionTypeItems = OutputActionTypeItem.AllOutputActionTypeItems.ToList();

    public ActionMapping(
      IRegionManager regionManager,
      IEventAggregator eventAggregator,
      IActionMappingFactory actionMappingFactory)
    {
      _regionManager = regionManager;
      EventAggregator = eventAggregator;
      _actionMappingFactory = actionMappingFactory;

      // CanExecute for this command and the two output commands follows PropertyChanged
      // notifications for the observed computed property.
      EditInputActionCommand = new DelegateCommand(EditInputAction)
        .ObservesCanExecute(a => IsInputActionEditable);
      SaveInputActionCommand = new DelegateCommand(SaveInputAction);
      AddDependentActionMappingCommand = new DelegateCommand(AddDependentActionMapping);
      DeleteDependentActionMappingCommand = new DelegateCommand<ActionMapping>(DeleteDependentActionMapping);
      EditActivationOutputActionsCommand = new DelegateCommand(EditActivationOutputActions)
        .ObservesCanExecute(a => IsOutputActionEditable);
      EditDeactivationOutputActionsCommand = new DelegateCommand(EditDeactivationOutputActions)
        .ObservesCanExecute(a => IsOutputActionEditable);
      ChangeInputActionTypeCommand = new DelegateCommand<UserInputType?>(ChangeInputActionType);
      ClearOutputActionsCommand = new DelegateCommand(ResetOutputActions);
      DeleteSelfCommand = new DelegateCommand(DeleteSelf);
      SaveNewActionMappingCommand = new DelegateCommand(SaveNewActionMapping);
    }

    public Guid Id => ActionMappingItem.Id;

    public bool ShouldBlockOnActivation
    {
      get { return ActionMappingItem.ShouldBlockOnActivation; }
      // The value is stored on ActionMappingItem, not in a field of this class, so the getter
      // reads it back from the item.
      set { SetProperty(ActionMappingItem, nameof(ActionMappingItem.ShouldBlockOnActivation), value); }
    }

    public Profile Profile { get; set; }

    public bool ShouldBlockOnDeactivation
    {
      get { return ActionMappingItem.ShouldBlockOnDeactivation; }
      set { SetProperty(ActionMappingItem, nameof(ActionMappingItem.ShouldBlockOnDeactivation), value); }
    }

    public InputAction InputAction
    {
      get { return _inputAction; }
      set
      {
        // The value must not be null, because its SpecificInputActionType is read. The change
        // notification also publishes ConfigurationChangedEvent through the OnPropertyChanged
        // override, and then the allowed output types are recomputed for the new input.
        SetProperty(ref _inputAction, value);
        ActionMappingItem.InputActionType = value.SpecificInputActionType;
        CheckDataTypeCompatibility();
      }
    }

    /// <summary>
    /// Each read builds new wrappers through the factory for every child item, passing Profile and
    /// this mapping, so the instances are not kept between reads. Code that changes Children raises
    /// a notification for this property to refresh bindings.
    /// </summary>
    public ReadOnlyObservableCollection<ActionMapping> DependentActionMappings =>
      new ReadOnlyObservableCollection<ActionMapping>(
        new ObservableCollection<ActionMapping>(
          ActionMappingItem.Children.Select(am => _actionMappingFactory.Create(am, Profile, this))));

    public OutputActionObservableCollection ActivationOutputActions { get; set; }
    public OutputActionObservableCollection DeactivationOutputActions { get; set; }
    public ActionMapping Predecessor { get; set; }

    /// <summary>
    /// Replaces the underlying item and rebuilds every derived object from it; it raises no
    /// notification of its own.
    /// </summary>
    public ActionMappingItem ActionMappingItem
    {
      get { return _actionMappingItem; }
      set
      {
        _actionMappingItem = value;

        if (InputAction != null)
        {
          // An empty property name subscribes to all properties, so this detaches the handler from
          // the outgoing input action completely.
          PropertyChangedEventManager.RemoveHandler(InputAction, OnInputActionPropertyChanged, string.Empty);
        }

        // Assigned to the field, not the property, so the item's stored type is not rewritten and
        // no PropertyChanged is raised here.
        _inputAction = InputAction.Create(ActionMappingItem.InputActionType);
        // Runs before the output collections are rebuilt, so on the first assignment it only sets
        // OutputActionTypeItems and returns early.
        CheckDataTypeCompatibility();

        PropertyChangedEventManager.AddHandler(InputAction, OnInputActionPropertyChanged, string.Empty);

        ActivationOutputActions = new OutputActionObservableCollection(ActionMappingItem.ActivationOutputActionItems, this);
        DeactivationOutputActions = new OutputActionObservableCollection(ActionMappingItem.DeactivationOutputActionItems, this);

        CollectionChangedEventManager.AddHandler(ActivationOutputActions, OnOutputActionCollectionChanged);
        CollectionChangedEventManager.AddHandler(DeactivationOutputActions, OnOutputActionCollectionChanged);
      }
    }

    public InputAction EditableInputAction
    {
      get { return _editableInputAction; }
      set { SetProperty(ref _editableInputAction, value); }
    }

    public bool IsEditing { get; set; }

    /// <summary>
    /// Placeholder DoNothing entries do not count as real outputs.
    /// </summary>
    public bool HasActivationOutputActions => ActivationOutputActions.Any(oa => oa.SpecificOutputActionItem.TypeId != OutputActionTypeId.DoNothing);
    public bool HasDeactivationOutputActions => DeactivationOutputActions.Any(oa => oa.SpecificOutputActionItem.TypeId != OutputActionTypeId.DoNothing);
    public bool IsDependentActionMapping => ActionMappingItem.Predecessor != null;

    /// <summary>
    /// Hides the button when the only activation output is a tactile feedback composite with
    /// strength 0, which is the placeholder ResetOutputActions creates for ForceSqueeze inputs.
    /// Example: after a reset on a ForceSqueeze input, Count is 1, the type is TactileFeedback, it
    /// is the composite and strength is 0, so all four alternatives are false and the result is
    /// false.
    /// </summary>
    public bool IsClearOutputsButtonVisible =>
      HasActivationOutputActions
      && IsOutputActionEditable
      &&
        (ActivationOutputActions.Count != 1
         || ActivationOutputActions.First().SpecificOutputActionItem.TypeId != OutputActionTypeId.TactileFeedback
         || !(ActivationOutputActions.First() is TactileFeedbackCompositeOutputAction)
         || ((TactileFeedbackCompositeOutputAction)ActivationOutputActions.First()).HapticFeedbackOutputAction.StrengthPercentage != 0);

    public bool IsDeletable
    {
      get
      {
        // Mappings in any non-root profile can always be deleted.
        if (!Profile.IsRootProfile)
        {
          return true;
        }

        // In the root profile only dependent mappings are deletable; this branch covers a
        // dependent ForceSqueeze mapping whose sole activation output is the zero-strength tactile
        // placeholder. It indexes ActivationOutputActions[0], so it expects at least one output.
        if (IsDependentActionMapping 
            && InputAction.SpecificInputActionType.Id == InputActionTypeId.ForceSqueeze
            && ActivationOutputActions[0].SpecificOutputActionItem.TypeId == OutputActionTypeId.TactileFeedback
            && ((TactileFeedbackCompositeOutputAction)ActivationOutputActions[0]).HapticFeedbackOutputAction.StrengthPercentage == 0)
        {
          return true;
        }

        return IsDependentActionMapping;
      }
    }

    /// <summary>
    /// Only root-level mappings in the root profile lock their input action, and only for Button
    /// and MousePointerMovement inputs.
    /// </summary>
    public bool IsInputActionEditable =>
      !Profile.IsRootProfile 
      || IsDependentActionMapping
      || (InputAction.SpecificInputActionType.Id != InputActionTypeId.Button
          && InputAction.SpecificInputActionType.Id != InputActionTypeId.MousePointerMovement);

    /// <summary>
    /// The type can change while adding a new child (IsEditing false) and always for dependent
    /// mappings.
    /// </summary>
    public bool IsInputActionTypeChangeable => !IsEditing || IsDependentActionMapping;

    /// <summary>
    /// Dependent mappings are always editable. Otherwise MousePointerMovement inputs and
    /// left-button inputs are locked, and every other input is editable; this ignores the profile.
    /// Example: a root Button mapping on ZMouseButton.Left returns false, while the same mapping on
    /// any other button returns true.
    /// </summary>
    public bool IsOutputActionEditable
    {
      get
      {
        if (IsDependentActionMapping)
        {
          return true;
        }

        var isButtonInputAction = InputAction.SpecificInputActionType.Id == InputActionTypeId.Button;
        if (InputAction.SpecificInputActionType.Id == InputActionTypeId.MousePointerMovement)
        {
          return false;
        }

        bool isLeftClickInputAction;

        if (isButtonInputAction)
        {
          isLeftClickInputAction = ((ButtonToggleInputActionType)InputAction.SpecificInputActionType).Button == ZMouseButton.Left;
        }
        else
        {
          isLeftClickInputAction = false;
        }

        return !isLeftClickInputAction;
      }
    }

    /// <summary>
    /// Child mappings are offered only under digital inputs.
    /// </summary>
    public bool IsAllowedDependentActionMappings => InputAction.SpecificInputActionType.DataType == DataType.Digital;

    public string ActivationOutputActionsDisplayString => GetDisplayStringForOutputActionCollection(ActivationOutputActions);

    /// <summary>
    /// Appends the stop-further-outputs label when deactivation blocking is on.
    /// </summary>
    public string DeactivationOutputActionsDisplayString =>
      GetDisplayStringForOutputActionCollection(DeactivationOutputActions)
      + (ShouldBlockOnDeactivation
        ? $"{DisplayStrings.OutputActionSeparator}{DisplayStrings.StopFurtherOutputsLabel}" 
        : string.Empty);

    public List<OutputActionTypeItem> OutputActionTypeItems
    {
      get { return _outputActionTypeItems; }
      set { SetProperty(ref _outputActionTypeItems, value); }
    }

    public DelegateCommand EditInputActionCommand { get; }
    public DelegateCommand SaveInputActionCommand { get; }
    public DelegateCommand AddDependentActionMappingCommand { get; }
    public DelegateCommand<ActionMapping> DeleteDependentActionMappingCommand { get; }
    public DelegateCommand EditActivationOutputActionsCommand { get; }
    public DelegateCommand EditDeactivationOutputActionsCommand { get; }
    public DelegateCommand<UserInputType?> ChangeInputActionTypeCommand { get; }
    public DelegateCommand ClearOutputActionsCommand { get; }
    public DelegateCommand DeleteSelfCommand { get; }
    public DelegateCommand SaveNewActionMappingCommand { get; }

    /// <summary>
    /// Any property change on the live input action counts as a configuration change.
    /// </summary>
    private void OnInputActionPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      EventAggregator.GetEvent<ConfigurationChangedEvent>().Publish();
    }

    private void OnOutputActionCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
      // These three names are excluded in OnPropertyChanged, so refreshing them here does not
      // publish by itself.
      OnPropertyChanged(nameof(IsClearOutputsButtonVisible));
      OnPropertyChanged(nameof(ActivationOutputActionsDisplayString));
      OnPropertyChanged(nameof(DeactivationOutputActionsDisplayString));

      if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add
          && ShouldRaiseGoToOutputActionOutputActionChangedEvent)
      {
        ShouldRaiseGoToOutputActionOutputActionChangedEvent = false;
        RaiseGoToOutputActionOutputActionChangedEvent();
      }

      // Adding a DoNothing item (only NewItems[0] is checked) is not treated as a change; removes,
      // resets, replaces and other adds publish.
      if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add
          && ((OutputAction)notifyCollectionChangedEventArgs.NewItems[0]).SpecificOutputActionItem.TypeId == OutputActionTypeId.DoNothing)
      {
        return;
      }

      EventAggregator.GetEvent<ConfigurationChangedEvent>().Publish();
    }

    /// <summary>
    /// Publishes ConfigurationChangedEvent for every notification except the display-only names
    /// listed, including a null name. So setting InputAction or the blocking flags, or refreshing
    /// IsDeletable or DependentActionMappings, marks the configuration as changed.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName = null)
    {
      base.OnPropertyChanged(propertyName);

      if (propertyName != nameof(EditableInputAction)
          && propertyName != nameof(IsClearOutputsButtonVisible)
          && propertyName != nameof(ActivationOutputActionsDisplayString)
          && propertyName != nameof(DeactivationOutputActionsDisplayString)
          && propertyName != nameof(OutputActionTypeItems))
      {
        EventAggregator.GetEvent<ConfigurationChangedEvent>().Publish();
      }
    }

    /// <summary>
    /// Public entry point so other objects can raise notifications, with the same publishing rule,
    /// on this mapping's behalf.
    /// </summary>
    public void RaisePropertyChanged(string propertyName)
    {
      OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// An empty collection shows the DoNothing label; otherwise each entry's display string is
    /// joined with the separator. Example: outputs A, B and C give "A", separator, "B", separator,
    /// "C", with no trailing separator after the last element.
    /// </summary>
    private string GetDisplayStringForOutputActionCollection(ICollection<OutputAction> outputActions)
    {
      if (!outputActions.Any())
      {
        return DisplayStrings.DoNothingLabel;
      }

      var outputDisplayString = string.Empty;
      foreach (var outputAction in outputActions)
      {
        outputDisplayString += outputAction.OutputDisplayString;

        if (outputAction != outputActions.Last())
        {
          outputDisplayString += DisplayStrings.OutputActionSeparator;
        }
      }

      return outputDisplayString;
    }

    public OutputAction CreateCompositeOutputAction(OutputActionItem outputActionItem)
    {
      // Builds a plain output action from the item and wraps it in the composite type bound to
      // this mapping.
      return CompositeOutputActions.CompositeOutputAction.CreateComposite(this, OutputAction.Create(outputActionItem));
    }

    /// <summary>
    /// Chooses which output types the input may map to, and aligns scroll behaviour with the
    /// input's data type.
    /// </summary>
    private void CheckDataTypeCompatibility()
    {
      // A ProfileActivated system event gets its own restricted list before the type-based switch
      // is considered.
      if (InputAction.SpecificInputActionType.Id == InputActionTypeId.SystemEvent
          && ((SystemEventInputAction)InputAction).Code == SystemEventCode.ProfileActivated)
      {
        OutputActionTypeItems = OutputActionTypeItem.ProfileActivatedOutputActionTypeItems;
      }
      else
      {
        switch (InputAction.SpecificInputActionType.Id)
        {
          case InputActionTypeId.NormalizedJoystickAngularMeasurement:
            OutputActionTypeItems = OutputActionTypeItem.AnalogOutputActionTypeItems;
            break;
          case InputActionTypeId.MousePointerMovement:
            OutputActionTypeItems = OutputActionTypeItem.AllOutputActionTypeItems;
            break;
          case InputActionTypeId.RelativeMousePointerMovement :
            OutputActionTypeItems = OutputActionTypeItem.AnalogOutputActionTypeItems;
            break;
          default:
            // Every other input may use any output type except mouse pointer movement.
            OutputActionTypeItems =
              OutputActionTypeItem.AllOutputActionTypeItems.Except(
                new List<OutputActionTypeItem>
                {
                  OutputActionTypeItem.MousePointerMovement
                }).ToList();
            break;
        }
      }

      // The collections are still null during the first ActionMappingItem assignment, so scroll
      // options are skipped then.
      if (ActivationOutputActions == null
          || DeactivationOutputActions == null)
      {
        return;
      }

      // Union also removes duplicate references, so an action present in both collections is
      // adjusted once.
      var allOutputActions = ActivationOutputActions.Union(DeactivationOutputActions);
      foreach (var outputAction in allOutputActions.Where(oa => oa.SpecificOutputActionItem.TypeId == OutputActionTypeId.MouseClicksAndScrolling))
      {
        ((MouseClicksAndScrollingCompositeOutputAction)outputAction).MouseScrollOutputAction.ScrollOption = 
          InputAction.SpecificInputActionType.DataType == DataType.Analog
            ? ScrollOption.Continuous
            : ScrollOption.Discrete;
      }
    }
    
    public void ReplaceOutputAction(OutputActionObservableCollection outputActionObservableCollection, OutputAction oldOutputAction, OutputAction newOutputAction)
    {
      // Matches by reference to the underlying SpecificOutputActionItem, not the wrapper instance;
      // First throws if no entry matches.
      var index = outputActionObservableCollection.IndexOf(outputActionObservableCollection.First(oa => oa.SpecificOutputActionItem == oldOutputAction.SpecificOutputActionItem));
      // RemoveAt then Insert keeps the position but raises a Remove and then an Add, so the
      // collection handler runs twice and the Add may consume the one-shot go-to flag.
      outputActionObservableCollection.RemoveAt(index);
      outputActionObservableCollection.Insert(index, newOutputAction);
    }

    /// <summary>
    /// Searches activation outputs first, then deactivation outputs; if the item is in neither,
    /// nothing is replaced.
    /// </summary>
    public void ReplaceOutputAction(OutputAction oldOutputAction, OutputAction newOutputAction)
    {
      if (ActivationOutputActions.Any(oa => oa.SpecificOutputActionItem == oldOutputAction.SpecificOutputActionItem))
      {
        ReplaceOutputAction(ActivationOutputActions, oldOutputAction, newOutputAction);
        return;
      }

      if (DeactivationOutputActions.Any(oa => oa.SpecificOutputActionItem == oldOutputAction.SpecificOutputActionItem))
      {
        ReplaceOutputAction(DeactivationOutputActions, oldOutputAction, newOutputAction);
      }
    }

    public void ResetOutputActions()
    {
      ResetOutputActions(ActivationOutputActions);
      ResetOutputActions(DeactivationOutputActions);
      // IsDeletable is not excluded in OnPropertyChanged, so this notification also publishes
      // ConfigurationChangedEvent.
      OnPropertyChanged(nameof(IsDeletable));
    }

    /// <summary>
    /// Leaves exactly one placeholder: tactile feedback at strength 0 for ForceSqueeze inputs,
    /// DoNothing for all others.
    /// </summary>
    public void ResetOutputActions(OutputActionObservableCollection outputActionObservableCollection)
    {
      // Clear raises a Reset, which publishes a configuration change through the collection
      // handler; the later DoNothing add does not.
      outputActionObservableCollection.Clear();

      var outputActionTypeId =
        InputAction.SpecificInputActionType.Id == InputActionTypeId.ForceSqueeze ? OutputActionTypeId.TactileFeedback : OutputActionTypeId.DoNothing;

      var outputAction = CreateCompositeOutputAction(OutputActionItem.Create(outputActionTypeId));

      if (InputAction.SpecificInputActionType.Id == InputActionTypeId.ForceSqueeze)
      {
        ((TactileFeedbackCompositeOutputAction)outputAction).HapticFeedbackOutputAction.StrengthPercentage = 0;
      }

      outputActionObservableCollection.Add(outputAction);
    }

    /// <summary>
    /// Opens the input dialog in add mode; SaveNewActionMapping later turns EditableInputAction
    /// into a child mapping.
    /// </summary>
    public void AddDependentActionMapping()
    {
      // Plain property without notification; false makes IsInputActionTypeChangeable true for the
      // dialog.
      IsEditing = false;

      var existingZMouseButtonInputAction = InputAction as IZMouseButtonInputAction;
      InputAction newInputAction;
      // Children of force-capable buttons default to ForceSqueeze, and all others default to
      // Button.
      if (existingZMouseButtonInputAction != null 
          && ZMouseButton.ZMouseForceButtons.Contains(existingZMouseButtonInputAction.SelectedMouseButton))
      {
        newInputAction = InputAction.Create(InputActionType.Create(InputActionTypeId.ForceSqueeze));
      }
      else
      {
        newInputAction = InputAction.Create(InputActionType.Create(InputActionTypeId.Button));
      }

      // Carries the parent's mouse button over, so the new child starts on the same button.
      ConfigureNewInputAction(InputAction, newInputAction);
      EditableInputAction = newInputAction;
      WindowService.Current.ShowInputActionWindowDialog(this);
    }

    /// <summary>
    /// Copies the selected mouse button between Button and ForceSqueeze actions, in either
    /// direction; any other pair of types is left as created.
    /// </summary>
    private void ConfigureNewInputAction(InputAction existingInputAction, InputAction newInputAction)
    {
      switch (existingInputAction.SpecificInputActionType.Id)
      {
        case InputActionTypeId.Button:
          switch (newInputAction.SpecificInputActionType.Id)
          {
            case InputActionTypeId.Button:
              ((ButtonToggleInputAction)newInputAction).SelectedMouseButton = ((ButtonToggleInputAction)existingInputAction).SelectedMouseButton;
              break;
            case InputActionTypeId.ForceSqueeze:
              ((ForceClickInputAction)newInputAction).SelectedMouseButton = ((ButtonToggleInputAction)existingInputAction).SelectedMouseButton;
              break;
          }
          break;
        case InputActionTypeId.ForceSqueeze:
          switch (newInputAction.SpecificInputActionType.Id)
          {
            case InputActionTypeId.Button:
              ((ButtonToggleInputAction)newInputAction).SelectedMouseButton = ((ForceClickInputAction)existingInputAction).SelectedMouseButton;
              break;
            case InputActionTypeId.ForceSqueeze:
              ((ForceClickInputAction)newInputAction).SelectedMouseButton = ((ForceClickInputAction)existingInputAction).SelectedMouseButton;
              break;
          }
          break;
      }
    }

    public void DeleteSelf()
    {
      if (IsDependentActionMapping)
      {
        // A child is removed through its parent's item list. A root mapping is removed by
        // whichever subscriber handles the delete request, and the dialog closes in both cases.
        Predecessor.DeleteDependentActionMapping(this);
      }
      else
      {
        EventAggregator.GetEvent<DeleteRootActionMappingRequestedEvent>().Publish(this);
      }

      WindowService.Current.CloseInputActionWindowDialog();
    }

    public void DeleteDependentActionMapping(ActionMapping actionMapping)
    {
      // The child wrappers are rebuilt on the next read, so removing the item and notifying is
      // enough.
      ActionMappingItem.Children.Remove(actionMapping.ActionMappingItem);
      OnPropertyChanged(nameof(DependentActionMappings));
    }

    private void SaveNewActionMapping()
    {
      // Passes this mapping to the factory alongside a fresh item, the same way
      // DependentActionMappings builds existing children.
      var actionMapping = _actionMappingFactory.Create(new ActionMappingItem(), Profile, this);
      // Assigned before ResetOutputActions because the placeholder it creates depends on the input
      // type.
      actionMapping.InputAction = EditableInputAction;

      actionMapping.ResetOutputActions();

      // Only the item is stored; the wrapper created here is discarded, and a fresh one is built
      // on the next read of DependentActionMappings.
      ActionMappingItem.Children.Add(actionMapping.ActionMappingItem);
      OnPropertyChanged(nameof(DependentActionMappings));

      WindowService.Current.CloseInputActionWindowDialog();
    }

    private void EditInputAction()
    {
      IsEditing = true;
      // Works on a clone so closing the dialog without saving leaves InputAction untouched.
      EditableInputAction = InputAction.Clone();
      WindowService.Current.ShowInputActionWindowDialog(this);
    }
    
    private void SaveInputAction()
    {
      // Goes through the InputAction setter, which writes the type to the item, recomputes allowed
      // outputs and publishes a configuration change.
      InputAction = EditableInputAction;
      WindowService.Current.CloseInputActionWindowDialog();
    }

    private void EditOutputActions(bool isEditingActivationOutputActions)
    {
      // The target view reads these two keys to find the mapping and to choose which output list
      // to edit.
      var parameters = new NavigationParameters
      {
        {"ActionMapping", this},
        {"EditActivationOutputs", isEditingActivationOutputActions}
      };

      var navigationRequest = new NavigationRequest
      {
        RegionName = MainRegionName,
        ViewName = "EditOutputActionsView",
        NavigationParameters = parameters
      };

      EventAggregator.GetEvent<NavigationRequestedEvent>().Publish(navigationRequest);
    }

    private void EditActivationOutputActions()
    {
      EditOutputActions(true);
    }

    private void EditDeactivationOutputActions()
    {
      EditOutputActions(false);
    }

    private void ChangeInputActionType(UserInputType? userInputType)
    {
      if (!userInputType.HasValue)
      {
        return;
      }

      // Selecting the current type again is ignored, so settings already made on the working copy
      // are kept. The cast requires EditableInputAction to implement IUserInputTypeInputAction.
      if (((IUserInputTypeInputAction) EditableInputAction).InputActionUserInputType == userInputType.Value)
      {
        return;
      }

      var newInputAction = InputAction.Create(userInputType.Value);
      
      // Keeps the chosen mouse button when switching between Button and ForceSqueeze.
      ConfigureNewInputAction(EditableInputAction, newInputAction);

      EditableInputAction = newInputAction;
    }
    
    public void RaiseGoToOutputActionOutputActionChangedEvent()
    {
      // Sends this mapping as the payload so subscribers know which mapping's outputs changed.
      EventAggregator.GetEvent<GoToOutputActionOutputActionChangedEvent>().Publish(this);
    }
  }
}
