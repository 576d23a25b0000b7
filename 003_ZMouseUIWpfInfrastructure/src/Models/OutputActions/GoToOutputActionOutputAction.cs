/*
 * Wraps a go-to output item so the UI can bind to it. Index and LoopCount are read from the
 * wrapped item and written back to it through SetProperty. LoopId lives only in a field of this
 * object, and Indexes is a plain list with no link to the item. The label formats LoopCount into
 * the localized loop label on each read, so it follows every change to LoopCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure.Resources;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class GoToOutputActionOutputAction : OutputAction
    {
        public readonly GoToOutputActionOutputActionItem GoToOutputActionOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => GoToOutputActionOutputActionItem;

        public override String OutputDisplayString => String.Format(DisplayStrings.LoopLabel, LoopCount);

        public List<byte> Indexes { get; set; }

        /// <summary>
        /// Backing field for LoopId; this class does not copy its value into the wrapped item.
        /// </summary>
        private LoopId _loopId;
        public LoopId LoopId
        {
            get { return _loopId; }
            set { SetProperty(ref _loopId, value); }
        }
        public byte Index {
            get { return GoToOutputActionOutputActionItem.Index; }
            set { SetProperty(GoToOutputActionOutputActionItem, () => GoToOutputActionOutputActionItem.Index, value); }
        }


        public UInt16 LoopCount
        {
            get { return GoToOutputActionOutputActionItem.LoopCount; }
            set
            {
                SetProperty(GoToOutputActionOutputActionItem, () => GoToOutputActionOutputActionItem.LoopCount, value);
            }
        }


        public GoToOutputActionOutputAction(GoToOutputActionOutputActionItem goToOutputActionOutputActionItem)
        {
            GoToOutputActionOutputActionItem = goToOutputActionOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.GoTo;
        }
    }
}
