/*
 * Describes a trigger action with no output. Parameters is an empty array; IsSelected is kept on
 * the object but never written into the parameter bytes.
 */
using System.Collections.Generic;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class DoNothingOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.NoOutputAction;

        public bool IsSelected { get; set; }

        public override IEnumerable<byte> Parameters => new byte[0];
    }
}
