/*
 * Trigger for the scroll wheel turning in one direction. With Repeat on it delivers a count; with
 * Repeat off it delivers a single trigger. Its parameters pack the direction, the divisor and the
 * repeat flag into four bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.InputActionTypes
{
    public class ScrollInputActionType : InputActionType
    {
        /// <summary>
        /// Follows Repeat: true gives OneCount and false gives Trigger. Editing Repeat after
        /// creation therefore changes the reported DataType.
        /// </summary>
        public override DataType DataType => !Repeat ? DataType.Trigger : DataType.OneCount;
        public override InputActionEnums.InputActionTypeId Id => InputActionEnums.InputActionTypeId.Scroll;

        public ushort CountDivisor { get; set; } = 1;

        public bool Repeat { get; set; } = true;

        public InputActionEnums.ScrollWheelDirection ScrollWheelDirection { get; set; } =
            InputActionEnums.ScrollWheelDirection.Up;

        /// <summary>
        /// Direction byte, CountDivisor as two bytes in host order, then Repeat as one byte.
        /// Example: Up, divisor 1 and repeat true on a little-endian host give [Up, 01, 00, 01].
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] { (byte)ScrollWheelDirection }.Concat(BitConverter.GetBytes(CountDivisor)).Concat(BitConverter.GetBytes(Repeat));
        /// <summary>
        /// Only the direction is checked. CountDivisor and Repeat pass with any value.
        /// </summary>
        public override bool IsValid => Enum.IsDefined(typeof(InputActionEnums.ScrollWheelDirection), ScrollWheelDirection);

        public override InputActionType Clone()
        {
            return new ScrollInputActionType
            {
                CountDivisor = CountDivisor,
                ScrollWheelDirection = ScrollWheelDirection,
                Repeat = Repeat
            };
        }
    }
}
