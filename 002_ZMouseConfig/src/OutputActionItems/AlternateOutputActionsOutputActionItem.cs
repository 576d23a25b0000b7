/*
 * Trigger output action whose only parameter byte is ActionCount, which starts at 2. Parameters
 * builds a new array on each read, so it always reflects the current count.
 */
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class AlternateOutputActionsOutputActionItem : OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionEnums.OutputActionTypeId TypeId => OutputActionEnums.OutputActionTypeId.AlternateOutputActions;

        public byte ActionCount { get; set; } = 2;
        public override IEnumerable<byte> Parameters => new[] { ActionCount };
    }
}
