/*
 * Wraps an IMU angle reset item for binding, with the axis to reset passing through to the item;
 * the desired type is ImuAnglesZero.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class ImuAnglesZeroOutputAction : OutputAction
  {
    public readonly ImuAnglesZeroOutputActionItem ImuAnglesZeroOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => ImuAnglesZeroOutputActionItem;

    /// <summary>
    /// Roll gets the tilt label and any other axis gets the pivot label, each after the reset word.
    /// </summary>
    public override string OutputDisplayString => $"{Resources.DisplayStrings.ResetButton} {(Axis == ImuAxis.Roll ? Resources.DisplayStrings.TiltRollPitchLabel : Resources.DisplayStrings.PivotYawLabel)}";

    public ImuAxis Axis
    {
      get => ImuAnglesZeroOutputActionItem.Axis;
      set => this.SetProperty(ImuAnglesZeroOutputActionItem, nameof(Axis), value);
    }

    public ImuAnglesZeroOutputAction(ImuAnglesZeroOutputActionItem imuAnglesZeroOutputActionItem)
    {
      ImuAnglesZeroOutputActionItem = imuAnglesZeroOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.ImuAnglesZero;
    }
  }
}
