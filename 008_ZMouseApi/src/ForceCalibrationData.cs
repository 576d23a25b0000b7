/*
 * Holds fourteen 16-bit force calibration readings and converts them to and from a packed 28-byte
 * block. FromBytes reads each value at a fixed even offset, and GetBytes writes them back in
 * exactly the same order, so each undoes the other. Both sides use BitConverter, so the byte order
 * is the host machine's, not a fixed wire order. SetOptionCommand.ForceGroup.CalibrationData uses
 * GetBytes to build its payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZMouseApi
{
    /// <summary>
    /// Plain mutable container with no validation, so any UInt16 is accepted for every property.
    /// </summary>
    public class ForceCalibrationData
    {
        /// <summary>
        /// The two zero-load values sit at offsets 0 and 2. The remaining twelve are six per side:
        /// left at offsets 4 to 14 and right at 16 to 26.
        /// </summary>
        public UInt16 LeftForce0g
        {
            get;
            set;
        }

        public UInt16 RightForce0g
        {
            get;
            set;
        }

        public UInt16 LeftForceLeftButtonSwitchActivation
        {
            get;
            set;
        }

        public UInt16 LeftForceLeftButton210g
        {
            get;
            set;
        }

        public UInt16 LeftForceLeftButton400g
        {
            get;
            set;
        }

        public UInt16 LeftForceLeftFingerTipButtonSwitchActivation
        {
            get;
            set;
        }

        public UInt16 LeftForceLeftFingerTipButton210g
        {
            get;
            set;
        }

        public UInt16 LeftForceLeftFingerTipButton400g
        {
            get;
            set;
        }


        public UInt16 RightForceRightButtonSwitchActivation
        {
            get;
            set;
        }

        public UInt16 RightForceRightButton210g
        {
            get;
            set;
        }

        public UInt16 RightForceRightButton400g
        {
            get;
            set;
        }

        public UInt16 RightForceRightFingerTipButtonSwitchActivation
        {
            get;
            set;
        }

        public UInt16 RightForceRightFingerTipButton210g
        {
            get;
            set;
        }

        public UInt16 RightForceRightFingerTipButton400g
        {
            get;
            set;
        }

        /// <summary>
        /// Requires at least 28 bytes, and anything after byte 27 is ignored. A null array fails on
        /// the Length check with a NullReferenceException. For example, bytes 0x10, 0x00 at offsets
        /// 0 and 1 give LeftForce0g = 16 on a little-endian host.
        /// </summary>
        public static ForceCalibrationData FromBytes( byte[] data )
        {
            if (data.Length < 28)
            {
                throw new ArgumentException( "data array is not long enough to create ForceCalibrationData" );
            }

            return new ForceCalibrationData()
            {
                LeftForce0g = BitConverter.ToUInt16( data, 0 ),
                RightForce0g = BitConverter.ToUInt16( data, 2 ),
                LeftForceLeftButtonSwitchActivation = BitConverter.ToUInt16( data, 4 ),
                LeftForceLeftButton210g = BitConverter.ToUInt16( data, 6 ),
                LeftForceLeftButton400g = BitConverter.ToUInt16( data, 8 ),
                LeftForceLeftFingerTipButtonSwitchActivation = BitConverter.ToUInt16( data,  10 ),
                LeftForceLeftFingerTipButton210g = BitConverter.ToUInt16( data, 12 ),
                LeftForceLeftFingerTipButton400g = BitConverter.ToUInt16( data, 14 ),

                RightForceRightButtonSwitchActivation = BitConverter.ToUInt16( data, 16 ),
                RightForceRightButton210g = BitConverter.ToUInt16( data, 18 ),
                RightForceRightButton400g = BitConverter.ToUInt16( data, 20 ),
                RightForceRightFingerTipButtonSwitchActivation = BitConverter.ToUInt16( data, 22 ),
                RightForceRightFingerTipButton210g = BitConverter.ToUInt16( data, 24 ),
                RightForceRightFingerTipButton400g = BitConverter.ToUInt16( data, 26 )
            };
        }

        /// <summary>
        /// Returns a lazily concatenated sequence of 28 bytes, two per property, in the order
        /// FromBytes reads them. The values are captured when this method runs, because each
        /// BitConverter.GetBytes argument is evaluated while the chain is built. Changing a
        /// property afterwards does not alter a sequence that was already returned.
        /// </summary>
        public IEnumerable<byte> GetBytes()
        {
            return BitConverter.GetBytes( LeftForce0g )
                           .Concat( BitConverter.GetBytes( RightForce0g ) )
                           .Concat( BitConverter.GetBytes( LeftForceLeftButtonSwitchActivation ) )
                           .Concat( BitConverter.GetBytes( LeftForceLeftButton210g ) )
                           .Concat( BitConverter.GetBytes( LeftForceLeftButton400g ) )
                           .Concat( BitConverter.GetBytes( LeftForceLeftFingerTipButtonSwitchActivation ) )
                           .Concat( BitConverter.GetBytes( LeftForceLeftFingerTipButton210g ) )
                           .Concat( BitConverter.GetBytes( LeftForceLeftFingerTipButton400g ) )
                           .Concat( BitConverter.GetBytes( RightForceRightButtonSwitchActivation ) )
                           .Concat(BitConverter.GetBytes(RightForceRightButton210g))
                           .Concat(BitConverter.GetBytes(RightForceRightButton400g))
                           .Concat(BitConverter.GetBytes(RightForceRightFingerTipButtonSwitchActivation))
                           .Concat(BitConverter.GetBytes(RightForceRightFingerTipButton210g))
                           .Concat( BitConverter.GetBytes( RightForceRightFingerTipButton400g ) );
        }
    }
}
