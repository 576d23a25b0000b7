/*
 * Wraps an alternate-outputs item for binding: reads pass through to the item, writes go through
 * SetProperty so bindings are notified, and the label shows the action count. The constructor
 * fixes the desired type to AlternateOutputActions.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class AlternateOutputActionsOutputAction : OutputAction
  {
    public readonly AlternateOutputActionsOutputActionItem AlternateOutputActionsOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => AlternateOutputActionsOutputActionItem;

    /// <summary>
    /// Reads ActionCount on every call, so the label follows the item's current count, e.g. a count
    /// of 3 formats into the label as 3.
    /// </summary>
    public override string OutputDisplayString => string.Format(Resources.DisplayStrings.AlternateOutputActionLabelFormat, ActionCount);

    public byte ActionCount
    {
      get => AlternateOutputActionsOutputActionItem.ActionCount;
      // SetProperty finds the item's property by the given name through reflection, so that name
      // must match a property on the item; it notifies only when the value changes.
      set => this.SetProperty(AlternateOutputActionsOutputActionItem, nameof(ActionCount), value);
    }

    public AlternateOutputActionsOutputAction(AlternateOutputActionsOutputActionItem alternateOutputActionsOutputActionItem)
    {
      AlternateOutputActionsOutputActionItem = alternateOutputActionsOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.AlternateOutputActions;
    }
  }
}
