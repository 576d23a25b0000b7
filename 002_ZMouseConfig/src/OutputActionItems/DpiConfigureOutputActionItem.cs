/*
 * Holds a list of DPI levels, a default level index and a flag for separate X and Y values.
 * Parameters turns them into a trigger action's bytes, IsValid checks them, and Clone makes a deep
 * copy.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.OutputActionItems
{
    public class DpiConfigureOutputActionItem : ZMouseConfig.Items.OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionTypeId TypeId => OutputActionTypeId.DpiConfigure;

        public IList<DpiValue> Levels { get; } = new List<DpiValue>();
        
        public byte DefaultLevelIndex { get; set; }

        public bool SeparateXAndY { get; set; }

        /// <summary>
        /// The layout is level count, default index, the flag byte, then X and Y for each level
        /// when separate, or X alone when not. Two levels give 7 bytes when separate and 5
        /// otherwise.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] { (byte)Levels.Count, DefaultLevelIndex }.Concat(new[] { SeparateXAndY.ByteVal() }).Concat(SeparateXAndY ? Levels.SelectMany(l => new[] { l.XDpi, l.YDpi }) : Levels.SelectMany(l => new[] { l.XDpi }));

        /// <summary>
        /// An empty Levels list always fails, because no byte index is below a count of zero.
        /// </summary>
        public override bool IsValid => DefaultLevelIndex < Levels.Count && Levels.Count <= Constants.DpiLevelsCountMax && Levels.All(l => l.IsValid);

        public override ZMouseConfig.Items.OutputActionItem Clone()
        {
            var clone = new DpiConfigureOutputActionItem
            {
                SeparateXAndY = SeparateXAndY,
                DefaultLevelIndex = DefaultLevelIndex
            };

            // Each level is copied into a new DpiValue, so later edits to the clone's levels never
            // reach this item's levels.
            foreach (var level in Levels)
            {
                clone.Levels.Add(new DpiValue
                {
                    XDpi = level.XDpi,
                    YDpi = level.YDpi
                });
            }

            return clone;
        }
    }
}
