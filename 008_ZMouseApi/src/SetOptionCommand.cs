/*
 * Builds SetOption requests that write a value to one group and target. Each nested static class
 * covers one group and turns typed arguments into the byte payload. Booleans become a single 0 or
 * 1 byte, flag sets are packed into one bitmask byte, and numbers are serialised with BitConverter
 * in host byte order. Every request goes through the internal Create, while CreateUnsafe takes raw
 * group and target bytes. Only the serial number and UART send check payload length; the other
 * payloads are passed on as given.
 */
using System;
using System.Linq;
using System.Text;
using ZMouseApi.Reports;

namespace ZMouseApi
{
    public class SetOptionCommand : GeneralControlCommand
    {
        private const CommandId Command = CommandId.SetOption;

        protected SetOptionCommand( GroupId groupId, TargetId targetId, byte[] data = null )
            : base( CommandId.SetOption, groupId, targetId, data )
        {
        }

        /// <summary>
        /// Casts the command enum to byte to reach the base constructor's byte overload. Group and
        /// target are not validated.
        /// </summary>
        protected SetOptionCommand( byte groupId, byte targetId, byte[] data = null )
            : base( (byte) CommandId.SetOption, groupId, targetId, data )
        {
        }

        internal static SetOptionCommand Create( GroupId groupId, TargetId targetId,  byte[] data = null )
        {
            return new SetOptionCommand( groupId, targetId, data );
        }

        /// <summary>
        /// Public, unlike Create, so callers can send any group and target byte pair.
        /// </summary>
        public static SetOptionCommand CreateUnsafe( byte groupId, byte targetId, byte[] data = null )
        {
            return new SetOptionCommand( groupId, targetId, data );
        }

        public static class SystemGroup
        {
            private const GroupId Group = GroupId.System;

            /// <summary>
            /// Sends {1} for true and {0} for false.
            /// </summary>
            public static SetOptionCommand DebugEnable( bool enabled )
            {
                return Create( GroupId.System, TargetId.System_Option_DebugEnable, new byte[] {enabled.ByteVal()} );
            }

            public static SetOptionCommand SystemEventReportEnable( bool enabled )
            {
                return Create( GroupId.System, TargetId.System_Option_EventReportEnable, new byte[] {enabled.ByteVal()} );
            }

            /// <summary>
            /// An array exactly SerialNumberLength bytes long is accepted, and only longer arrays
            /// throw. Shorter arrays are sent unpadded. A null array fails on Length with a
            /// NullReferenceException.
            /// </summary>
            public static SetOptionCommand SerialNumber( byte[] serialNumberBytes )
            {
                if (serialNumberBytes.Length > SerialNumberLength)
                {
                    throw new Exception( $"Serial number passed in to SetOption is too long: {serialNumberBytes.Length}" );
                }

                return Create( GroupId.System, TargetId.System_Option_SerialNumber, serialNumberBytes );
            }
        }

        public static class EventsGroup
        {
            private const GroupId Group = GroupId.Events;

            /// <summary>
            /// Packs three flags into one byte: mouse is bit 0, keyboard bit 1 and joystick bit 2.
            /// For example, mouse and joystick on with keyboard off gives 0x01 | 0x04 = 0x05.
            /// </summary>
            public static SetOptionCommand HidEnable( bool mouse, bool keyboard, bool joystick )
            {
                return Create( GroupId.Events, TargetId.Events_Option_HIDEnable,
                               new byte[] {(byte) ((mouse ? 0x01 : 0x00) | (keyboard ? 0x02 : 0x00) | (joystick ? 0x04 : 0x00))} );
            }
            /// <summary>
            /// inputA sets bit 0 and inputB sets bit 1, so both on gives 0x03 and both off gives
            /// 0x00.
            /// </summary>
            public static SetOptionCommand InputEnable( bool inputA, bool inputB )
            {
                return Create( GroupId.Events, TargetId.Events_Option_InputEnable,
                               new byte[] {(byte) ((inputA ? 0x01 : 0x00) | (inputB ? 0x02 : 0x00))} );
            }
        }

        public static class UserConfigurationGroup
        {
            private const GroupId Group = GroupId.UserConfiguration;

            /// <summary>
            /// Passes the caller's array straight through, with no length or content check.
            /// </summary>
            public static SetOptionCommand RamConfigData( byte[] data )
            {
                return Create( GroupId.UserConfiguration, TargetId.UserConfiguration_Option_RamConfigData, data );
            }

            /// <summary>
            /// The signed 16-bit period becomes two bytes in host order. For example, 500 ms is
            /// 0xF4, 0x01 on a little-endian host.
            /// </summary>
            public static SetOptionCommand TogglePeriod( short periodMs )
            {
                return Create( GroupId.UserConfiguration, TargetId.UserConfiguration_Option_TogglePeriod, BitConverter.GetBytes( periodMs ) );
            }
        }

        public static class SurfaceMovementGroup
        {
            private const GroupId Group = GroupId.SurfaceMovement;

            /// <summary>
            /// Sends the byte unchanged as a one-byte payload.
            /// </summary>
            public static SetOptionCommand LiftOff( byte val )
            {
                return Create( GroupId.SurfaceMovement, TargetId.SurfaceMovement_Option_Liftoff, new[] {val} );
            }

            /// <summary>
            /// Sends the unsigned 16-bit DPI as two host-order bytes. For example, 1600 gives 0x40,
            /// 0x06 on a little-endian host.
            /// </summary>
            public static SetOptionCommand Dpi( UInt16 val )
            {
                return Create( GroupId.SurfaceMovement, TargetId.SurfaceMovement_Option_Dpi, BitConverter.GetBytes( val ) );
            }
        }

        public static class ForceGroup
        {
            private const GroupId Group = GroupId.Force;

            /// <summary>
            /// Serialises through ForceCalibrationData.GetBytes, giving the 28-byte layout that
            /// FromBytes reads back.
            /// </summary>
            public static SetOptionCommand CalibrationData( ForceCalibrationData calibrationData )
            {
                return Create( GroupId.Force, TargetId.Force_Option_CalibrationData, calibrationData.GetBytes().ToArray() );
            }

            /// <summary>
            /// Raw overload: the array is sent as given, so nothing here requires the 28 bytes
            /// FromBytes expects.
            /// </summary>
            public static SetOptionCommand CalibrationData( byte[] data )
            {
                return Create( GroupId.Force, TargetId.Force_Option_CalibrationData, data );
            }
        }

        /// <summary>
        /// The LED, OLED display, OLED UI, vibrator and aux port overrides all use the same
        /// one-byte 0/1 payload and differ only in group and target.
        /// </summary>
        public static class LedGroup
        {
            private const GroupId Group = GroupId.LED;

            public static SetOptionCommand Override(bool val)
            {
                return Create( GroupId.LED, TargetId.LED_Option_Override, new[] {val.ByteVal()} );
            }
        }

        public static class OledDisplayGroup
        {
            private const GroupId Group = GroupId.OLEDDisplay;

            public static SetOptionCommand Override( bool val )
            {
                return Create( GroupId.OLEDDisplay, TargetId.OLED_Option_Override, new[] {val.ByteVal()} );
            }
        }

        public static class OledDisplayUIGroup
        {
            private const GroupId Group = GroupId.OLEDDisplayUI;

            public static SetOptionCommand Override( bool val )
            {
                return Create( GroupId.OLEDDisplayUI, TargetId.OLEDUI_Option_Override, new[] {val.ByteVal()} );
            }
        }

        public static class VibratorGroup
        {
            private const GroupId Group = GroupId.Vibrator;

            public static SetOptionCommand Override( bool overridden )
            {
                return Create( GroupId.Vibrator, TargetId.Vibrator_Option_Override, new[] {overridden.ByteVal()} );
            }
        }

        public static class AuxPortGroup
        {
            private const GroupId Group = GroupId.AuxPort;

            public static SetOptionCommand Override( bool overridden )
            {
                return Create( GroupId.AuxPort, TargetId.AuxPort_Option_Override, new[] {overridden.ByteVal()} );
            }

            /// <summary>
            /// Sends {1} to power on and {0} to power off.
            /// </summary>
            public static SetOptionCommand Power( bool powerOn )
            {
                return Create( GroupId.AuxPort, TargetId.AuxPort_Option_Power, new[] {powerOn.ByteVal()} );
            }

            /// <summary>
            /// Accepts 0 to 8 bytes. Nine or more throw ArgumentException before any command is
            /// built.
            /// </summary>
            public static SetOptionCommand UartSend( byte[] values )
            {
                if (values.Length > 8)
                {
                    throw new ArgumentException( "Can only send up to 8 bytes." );
                }

                return Create( GroupId.AuxPort, TargetId.AuxPort_Option_Uart, values );
            }
        }

        public static class TestGroup
        {
            private const GroupId Group = GroupId.Test;

            /// <summary>
            /// Like RamConfigData, the data is forwarded unchecked.
            /// </summary>
            public static SetOptionCommand ScratchData( byte[] data )
            {
                return Create( GroupId.Test, TargetId.TestGroup_Option_ScratchData, data );
            }
        }
    }
}
