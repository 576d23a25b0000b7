/*
 * Wraps a gamepad d-pad item for binding, with direction, a flag for whether data is used, and a
 * button state, each passing through to the item of the same name. The label shows only the
 * direction, and the desired type is GamepadDpad.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class GamepadDpadBoolOutputAction : OutputAction
  {
    public readonly GamepadDpadBoolOutputActionItem GamepadDpadBoolOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => GamepadDpadBoolOutputActionItem;

    /// <summary>
    /// Only the direction appears in the label, so changing UsesData or ButtonState leaves the
    /// label text the same.
    /// </summary>
    public override string OutputDisplayString => Direction.ToString();

    public HatDirection Direction
    {
      get => GamepadDpadBoolOutputActionItem.Direction;
      set => this.SetProperty(GamepadDpadBoolOutputActionItem, nameof(Direction), value);
    }

    public bool UsesData
    {
      get => GamepadDpadBoolOutputActionItem.UsesData;
      set => this.SetProperty(GamepadDpadBoolOutputActionItem, nameof(UsesData), value);
    }

    public ButtonState ButtonState
    {
      get => GamepadDpadBoolOutputActionItem.ButtonState;
      set => this.SetProperty(GamepadDpadBoolOutputActionItem, nameof(ButtonState), value);
    }

    public GamepadDpadBoolOutputAction(GamepadDpadBoolOutputActionItem gamepadDpadBoolOutputActionItem)
    {
      GamepadDpadBoolOutputActionItem = gamepadDpadBoolOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.GamepadDpad;
    }
  }
}
