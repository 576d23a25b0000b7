/*
 * Wraps a gamepad button item for binding, exposing its button id under a different name and using
 * the number itself as the label; the desired type is GamepadButton.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class GamepadButtonOutputAction : OutputAction
  {
    public readonly GamepadButtonOutputActionItem GamepadButtonOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => GamepadButtonOutputActionItem;

    public override string OutputDisplayString => GamepadButtonId.ToString();

    public byte GamepadButtonId
    {
      get => GamepadButtonOutputActionItem.ButtonId;
      // The two names differ, so the backing name and the notified name are passed separately:
      // setting 5 stores ButtonId = 5 on the item and raises change for GamepadButtonId.
      set => this.SetProperty(GamepadButtonOutputActionItem, nameof(GamepadButtonOutputActionItem.ButtonId), value, nameof(GamepadButtonId));
    }

    public GamepadButtonOutputAction(GamepadButtonOutputActionItem gamepadButtonOutputActionItem)
    {
      GamepadButtonOutputActionItem = gamepadButtonOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.GamepadButton;
    }
  }
}
