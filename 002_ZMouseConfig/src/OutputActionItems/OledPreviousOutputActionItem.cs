/*
 * Represents a parameterless trigger action of type OledPrevious; its parameter sequence is always
 * empty and it does not override IsValid.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class OledPreviousOutputActionItem : OutputActionItem
    {

        public override DataType DataType => DataType.Trigger;

        public override OutputActionTypeId TypeId => OutputActionTypeId.OledPrevious;

        public override IEnumerable<byte> Parameters => Enumerable.Empty<byte>();
    }
}
