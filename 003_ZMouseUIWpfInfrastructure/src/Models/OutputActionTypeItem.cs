/*
 * Pairs a display label with an output action type id, giving fixed instances and lists of them
 * for the UI to offer as choices. The static instances are built once and shared. Each list
 * property builds a new list on every read, so a caller can change what it receives without
 * affecting other callers. ToString returns the label, so a control that shows an item as text
 * shows its label. The class does not override Equals, so two items compare equal only when they
 * are the same instance.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseUI.WpfInfrastructure.Models
{
  public class OutputActionTypeItem
  {
    /// <summary>
    /// Shared instances that the list properties below hand out; filtering by != depends on these
    /// being the same objects each time.
    /// </summary>
    public static OutputActionTypeItem DoNothing = new OutputActionTypeItem(Resources.DisplayStrings.OutputActionTypeIdDoNothing, OutputActionTypeId.DoNothing);
    public static OutputActionTypeItem MouseClicksAndScrolling = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeMouseClicksAndScrolling, OutputActionTypeId.Mouse);
    public static OutputActionTypeItem KeyboardAndMedia = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeKeyboardAndMedia, OutputActionTypeId.Keyboard);
    public static OutputActionTypeItem TactileFeedback = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeHapticFeedback, OutputActionTypeId.TactileFeedback);
    public static OutputActionTypeItem OledScreenAndLogoBacklight = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeOledScreenAndLogoBacklight, OutputActionTypeId.Oled);
    public static OutputActionTypeItem RepeatWaitStop = new OutputActionTypeItem(Resources.DisplayStrings.UserOuputTypeRepeatWaitStopAlternate, OutputActionTypeId.AlternateOutputs);
    public static OutputActionTypeItem GameController = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeGameControllerButtons, OutputActionTypeId.GameDevice);
    public static OutputActionTypeItem AnalogGameController = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeAnalogGameController, OutputActionTypeId.AnalogGameDevice);
    public static OutputActionTypeItem MousePointerMovement = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeMousePointerMovement, OutputActionTypeId.MousePointer);
    public static OutputActionTypeItem DpiAndTracking = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeDpiAndTracking, OutputActionTypeId.DpiAndImu);
    public static OutputActionTypeItem ProfilesAndSettings = new OutputActionTypeItem(Resources.DisplayStrings.UserOutputTypeSetProfilesAndResetAngles, OutputActionTypeId.ProfilesAndImu);

    /// <summary>
    /// Holds nine of the eleven instances: DoNothing and AnalogGameController are left out of this
    /// list.
    /// </summary>
    public static List<OutputActionTypeItem> AllOutputActionTypeItems =>
      new List<OutputActionTypeItem>
      {
        MouseClicksAndScrolling, KeyboardAndMedia, TactileFeedback, OledScreenAndLogoBacklight, RepeatWaitStop, GameController,
        MousePointerMovement, DpiAndTracking, ProfilesAndSettings
      };

    /// <summary>
    /// The list above minus ProfilesAndSettings, giving eight items; the != is a reference
    /// comparison, which works because the list holds the same static instances.
    /// </summary>
    public static List<OutputActionTypeItem> ProfileActivatedOutputActionTypeItems =>
      AllOutputActionTypeItems.Where(oati => oati != ProfilesAndSettings).ToList();

    /// <summary>
    /// Holds only the analog game controller entry, which is kept apart from the other lists.
    /// </summary>
    public static List<OutputActionTypeItem> AnalogOutputActionTypeItems =>
      new List<OutputActionTypeItem> { AnalogGameController };

    public string DisplayLabel { get; set; }
    public OutputActionTypeId OutputActionTypeId { get; set; }

    public OutputActionTypeItem(string label, OutputActionTypeId typeId)
    {
      DisplayLabel = label;
      OutputActionTypeId = typeId;
    }

    public override string ToString()
    {
      return DisplayLabel;
    }
  }
}
