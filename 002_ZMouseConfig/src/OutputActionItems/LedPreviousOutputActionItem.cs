/*
 * Describes a LedPrevious trigger action that takes no parameters, so its Parameters sequence is
 * always empty.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class LedPreviousOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.LedPrevious;

        public override IEnumerable<byte> Parameters => Enumerable.Empty<byte>();
    }
}
