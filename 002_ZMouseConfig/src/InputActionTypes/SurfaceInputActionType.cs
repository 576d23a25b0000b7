/*
 * Single-direction surface movement that delivers a count when Repeat is set and a trigger when it
 * is not. Its parameters use the same direction, divisor and repeat layout as the scroll trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class SurfaceInputActionType : InputActionType
    {
        /// <summary>
        /// DataType depends on Repeat, and Repeat starts false here, so a new instance reports
        /// Trigger until Repeat is turned on.
        /// </summary>
        public override DataType DataType => !Repeat ? DataType.Trigger : DataType.OneCount;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.Surface;

        /// <summary>
        /// All three settings start at their type's zero value, unlike the scroll and combined
        /// triggers.
        /// </summary>
        public ushort CountDivisor { get; set; }

        public InputActionEnums.SurfaceDirection Direction { get; set; }

        public bool Repeat { get; set; }

        public override IEnumerable<byte> Parameters =>
            new[] { (byte)Direction }.Concat(BitConverter.GetBytes(CountDivisor)).Concat(BitConverter.GetBytes(Repeat));

        public override InputActionType Clone()
        {
            return new SurfaceInputActionType
            {
                CountDivisor = CountDivisor,
                Direction = Direction,
                Repeat = Repeat
            };
        }
    }
}
