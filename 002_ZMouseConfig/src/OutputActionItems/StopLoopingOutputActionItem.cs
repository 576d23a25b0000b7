/*
 * Stops the loop identified by LoopId. It is serialized as LoopId's bytes followed by one options
 * byte.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class StopLoopingOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.StopLooping;

        public LoopId LoopId { get; set; } = new LoopId();

        public bool SkipWaitActions
        {
            get => LoopStopOptions.HasFlag(LoopStopOptions.SkipWaitActions);
            // Setting true replaces all flags with SkipWaitActions, and setting false clears them
            // all. The private LoopStopOptions is only set through this property.
            set => LoopStopOptions = value ? LoopStopOptions.SkipWaitActions : default(LoopStopOptions);
        }

        private LoopStopOptions LoopStopOptions { get; set; }

        public override IEnumerable<byte> Parameters => LoopId.GetBytes().Concat(new[] { (byte)LoopStopOptions });

        /// <summary>
        /// An ActionIndex is allowed only together with a MappingId; with no ActionIndex, any
        /// LoopId passes.
        /// </summary>
        public override bool IsValid => LoopId.MappingId != null || LoopId.ActionIndex == null;
    }
}
