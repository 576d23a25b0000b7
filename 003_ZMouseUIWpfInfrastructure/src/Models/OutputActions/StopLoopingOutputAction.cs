/*
 * Wraps a stop-looping item for binding. It chooses which loop to stop from a list of repeat loops
 * supplied by the caller, and it can skip wait actions. The label is fixed and the desired type is
 * StopActiveLoops.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class StopLoopingOutputAction : OutputAction
  {
    public readonly StopLoopingOutputActionItem StopLoopingOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => StopLoopingOutputActionItem;

    public override string OutputDisplayString => Resources.DisplayStrings.StopAllLoopsLabel;

    private List<LoopId> _repeatLoops;

    public List<LoopId> RepeatLoops
    {
      get => _repeatLoops;
      set
      {
        _repeatLoops = value;
        // When the list is replaced, the current LoopId is matched against it by MappingId and
        // ActionIndex, and the list's own instance is stored so that a selector bound to the list
        // finds it. With no match, a new default LoopId is stored instead. The value must not be
        // null, because FirstOrDefault throws on a null list.
        LoopId = _repeatLoops.FirstOrDefault(li => li.MappingId == LoopId.MappingId && li.ActionIndex == LoopId.ActionIndex) ?? new LoopId();
      }
    }

    public LoopId LoopId
    {
      get => StopLoopingOutputActionItem.LoopId;
      set => this.SetProperty(StopLoopingOutputActionItem, nameof(LoopId), value);
    }

    public bool SkipWaitActions
    {
      get => StopLoopingOutputActionItem.SkipWaitActions;
      set => this.SetProperty(StopLoopingOutputActionItem, nameof(SkipWaitActions), value);
    }

    public StopLoopingOutputAction(StopLoopingOutputActionItem stopLoopingOutputActionItem)
    {
      StopLoopingOutputActionItem = stopLoopingOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.StopActiveLoops;
    }
  }
}
