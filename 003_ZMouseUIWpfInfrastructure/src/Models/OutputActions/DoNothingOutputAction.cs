/*
 * Wraps a do-nothing item whose selected flag decides the desired type: selected means DoNothing,
 * cleared means no desired type (null).
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class DoNothingOutputAction : OutputAction
  {
    public readonly DoNothingOutputActionItem DoNothingOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => DoNothingOutputActionItem;

    public override string OutputDisplayString => Resources.DisplayStrings.DoNothingLabel;

    public bool IsSelected
    {
      get => DoNothingOutputActionItem.IsSelected;
      set
      {
        this.SetProperty(DoNothingOutputActionItem, nameof(IsSelected), value);
        // Runs after each set so that the desired type follows the new selection.
        SetDesiredOutputActionTypeId();
      }
    }

    public DoNothingOutputAction(DoNothingOutputActionItem doNothingOutputActionItem)
    {
      DoNothingOutputActionItem = doNothingOutputActionItem;
      // Also runs at construction, so the starting desired type matches the selection already
      // stored in the item.
      SetDesiredOutputActionTypeId();
    }

    private void SetDesiredOutputActionTypeId()
    {
      if (IsSelected)
      {
        DesiredOutputActionTypeId = OutputActionTypeId.DoNothing;
      }
      else
      {
        DesiredOutputActionTypeId = null;
      }
    }
  }
}
