/*
 * Describes a scroll action held as a private axis plus a signed Count, whose sign gives the
 * direction. ScrollDirection is derived from those two when read and rewrites both when set,
 * keeping the count's magnitude and changing only its sign. Parameters send the axis, the two
 * count bytes and the scroll option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public class MouseScrollOutputActionItem : OutputActionItem
    {
        

        public override DataType DataType => DataType.OneCount;

        public override OutputActionTypeId TypeId => OutputActionTypeId.MouseScroll;

        /// <summary>
        /// The default of -1 with the default vertical axis reads back as Down.
        /// </summary>
        public Int16 Count { get; set; } = -1;

        public ScrollDirection ScrollDirection
        {
            get
            {
                if (ScrollAxis == ScrollAxis.Vertical)
                {
                    // Zero is not above zero, so a zero count reads as Down or Left.
                    if (Count > 0)
                    {
                        return ScrollDirection.Up;
                    }

                    return ScrollDirection.Down;
                }

                if (Count > 0)
                {
                    return ScrollDirection.Right;
                }

                return ScrollDirection.Left;

            }
            set
            {
                switch (value)
                {
                    case ScrollDirection.Down:
                        ScrollAxis = ScrollAxis.Vertical;
                        // The magnitude is kept and the sign forced negative, e.g. Count 3 becomes
                        // -3 and -3 stays -3; Math.Abs throws OverflowException if Count is
                        // Int16.MinValue.
                        Count = Convert.ToInt16(Math.Abs(Count) * -1);
                        break;
                    case ScrollDirection.Up:
                        ScrollAxis = ScrollAxis.Vertical;
                        // Math.Abs on a short returns a short, so no conversion is needed here.
                        Count = Math.Abs(Count);
                        break;
                    case ScrollDirection.Left:
                        ScrollAxis = ScrollAxis.Horizontal;
                        Count = Convert.ToInt16(Math.Abs(Count) * -1);
                        break;
                    case ScrollDirection.Right:
                        ScrollAxis = ScrollAxis.Horizontal;
                        Count = Math.Abs(Count);
                        break;
                    default:
                        // Only the four named directions are accepted; any other value throws
                        // before the axis or count changes.
                        throw new ArgumentOutOfRangeException(nameof(value), value, null);
                }
            }
        }

        private ScrollAxis ScrollAxis { get; set; } = ScrollAxis.Vertical;
        public ScrollOption ScrollOption { get;set; } = ScrollOption.Bypass;

        /// <summary>
        /// Four bytes: axis, Count as two bytes in BitConverter byte order, then the option.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] { (byte)ScrollAxis }
            .Concat(BitConverter.GetBytes(Count))
            .Concat(new[] { (byte)ScrollOption });
    }
}
