/*
 * Delivers two counts for movement across the surface in one direction. It shares the four-byte
 * parameter layout of the scroll trigger but always reports TwoCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class SurfaceCombinedInputActionType : InputActionType
    {
        public override DataType DataType => DataType.TwoCount;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.SurfaceCombined;

        public ushort CountDivisor { get; set; } = 1;

        public InputActionEnums.SurfaceDirection Direction { get; set; } = InputActionEnums.SurfaceDirection.Down;

        public bool Repeat { get; set; } = true;

        /// <summary>
        /// Direction byte, CountDivisor as two host-order bytes, then Repeat as one byte. The
        /// defaults Down, 1 and true give [Down, 01, 00, 01] on a little-endian host. IsValid is
        /// inherited, so every setting passes.
        /// </summary>
        public override IEnumerable<byte> Parameters =>
            new[] { (byte)Direction }.Concat(BitConverter.GetBytes(CountDivisor)).Concat(BitConverter.GetBytes(Repeat));

        public override InputActionType Clone()
        {
            return new SurfaceCombinedInputActionType
            {
                CountDivisor = CountDivisor,
                Direction = Direction,
                Repeat = Repeat
            };
        }
    }
}
