/*
 * Wraps a gamepad stick item for binding; Axis passes through to the item, the label is the axis
 * enum name, and the desired type is GamepadStick.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class GamepadStickOutputAction : OutputAction
  {
    public readonly GamepadStickOutputActionItem GamepadStickOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => GamepadStickOutputActionItem;

    public override string OutputDisplayString => Axis.ToString();

    public GamepadStickAxis Axis
    {
      get => GamepadStickOutputActionItem.Axis;
      // The name passed must match the item's own Axis property, since SetProperty looks it up by
      // that name.
      set => this.SetProperty(GamepadStickOutputActionItem, nameof(Axis), value);
    }

    public GamepadStickOutputAction(GamepadStickOutputActionItem gamepadStickOutputActionItem)
    {
      GamepadStickOutputActionItem = gamepadStickOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.GamepadStick;
    }
  }
}
