/*
 * Wraps a gamepad trigger item for binding, exposing the mirrored flag and the list of percentage
 * ranges; the desired type is GamepadTrigger.
 */
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class GamepadTriggerOutputAction : OutputAction
  {
    public readonly GamepadTriggerOutputActionItem GamepadTriggerOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => GamepadTriggerOutputActionItem;

    /// <summary>
    /// The label is the flag's text form, "True" or "False".
    /// </summary>
    public override string OutputDisplayString => Mirrored.ToString();

    public bool Mirrored
    {
      get => GamepadTriggerOutputActionItem.Mirrored;
      set => this.SetProperty(GamepadTriggerOutputActionItem, nameof(Mirrored), value);
    }

    public List<PercentageRange> Ranges
    {
      // The cast requires the stored Ranges object to be a List; any other collection type throws
      // InvalidCastException here.
      get => (List<PercentageRange>)GamepadTriggerOutputActionItem.Ranges;
      // SetProperty compares with Equals, which for a List means by reference, so assigning the
      // same list instance raises no notification even after its contents change.
      set => this.SetProperty(GamepadTriggerOutputActionItem, nameof(Ranges), value);
    }

    public GamepadTriggerOutputAction(GamepadTriggerOutputActionItem gamepadTriggerOutputActionItem)
    {
      GamepadTriggerOutputActionItem = gamepadTriggerOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.GamepadTrigger;
    }
  }
}
