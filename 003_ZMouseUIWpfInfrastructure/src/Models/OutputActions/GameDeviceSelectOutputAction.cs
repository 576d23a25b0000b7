/*
 * Wraps a game device selection item for binding; reads and writes pass through to the item's
 * GameDevice, and the desired type is always GameDeviceSelect.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class GameDeviceSelectOutputAction : OutputAction
  {
    public readonly GameDeviceSelectOutputActionItem GameDeviceSelectOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => GameDeviceSelectOutputActionItem;

    /// <summary>
    /// The label is the enum name of the current device, read fresh on each call.
    /// </summary>
    public override string OutputDisplayString => GameDevice.ToString();

    public GameDevice GameDevice
    {
      get => GameDeviceSelectOutputActionItem.GameDevice;
      set => this.SetProperty(GameDeviceSelectOutputActionItem, nameof(GameDevice), value);
    }

    public GameDeviceSelectOutputAction(GameDeviceSelectOutputActionItem gameDeviceSelectOutputActionItem)
    {
      GameDeviceSelectOutputActionItem = gameDeviceSelectOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.GameDeviceSelect;
    }
  }
}
