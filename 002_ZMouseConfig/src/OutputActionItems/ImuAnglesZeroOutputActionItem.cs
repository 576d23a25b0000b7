/*
 * Trigger output action whose single parameter byte is the Axis enum cast to byte. Axis defaults
 * to AllAxes, so an item left unset sends that value.
 */
using System.Collections.Generic;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class ImuAnglesZeroOutputActionItem : OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionEnums.OutputActionTypeId TypeId => OutputActionEnums.OutputActionTypeId.ImuAnglesZero;
        public override IEnumerable<byte> Parameters => new[] { (byte)Axis };
        public OutputActionEnums.ImuAxis Axis { get; set; } = OutputActionEnums.ImuAxis.AllAxes;
    }
}
