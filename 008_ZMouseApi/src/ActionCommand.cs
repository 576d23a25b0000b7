/*
 * Builds Action-type commands, each pairing a group id and a target id with an optional byte
 * payload. Every factory goes through the protected constructors, which pass the Action command id
 * to the GeneralControlCommand base. Nested static classes collect ready-made commands by group;
 * their properties and methods build a new command on each call, and some pack caller values into
 * the payload. CreateUnsafe takes raw bytes instead of the GroupId and TargetId types.
 */
using System;
using System.Linq;
using ZMouseApi.Reports;
using ZMouseConfig.Types;

namespace ZMouseApi
{
    public class ActionCommand : GeneralControlCommand
    {
        private const CommandId Command = GeneralControlCommand.CommandId.Action;

        protected ActionCommand(GroupId groupId, TargetId targetId, byte[] data = null)
            : base(GeneralControlCommand.CommandId.Action, groupId, targetId, data)
        {
        }

        /// <summary>
        /// Casts the Action id to byte so that all three ids reach the base constructor as bytes.
        /// </summary>
        protected ActionCommand(byte groupId, byte targetId, byte[] data = null)
            : base((byte)GeneralControlCommand.CommandId.Action, groupId, targetId, data)
        {
        }

        /// <summary>
        /// Internal, so only code in this assembly builds commands from typed ids; every nested
        /// group calls this.
        /// </summary>
        internal static ActionCommand Create(GroupId groupId, TargetId targetId, byte[] data = null)
        {
            return new ActionCommand(groupId, targetId, data);
        }

        /// <summary>
        /// Public and unchecked here: any byte pair is forwarded as given, so callers can pass ids
        /// that the typed enums do not name.
        /// </summary>
        public static ActionCommand CreateUnsafe(byte groupId, byte targetId, byte[] data = null)
        {
            return new ActionCommand(groupId, targetId, data);
        }

        public static class SystemGroup
        {
            const GroupId Group = GroupId.System;
            /// <summary>
            /// Each get builds a new command object, so callers never share one instance between
            /// reads.
            /// </summary>
            public static ActionCommand StartBootloader { get { return ActionCommand.Create(Group, TargetId.System_Action_StartBootloader); } }
            public static ActionCommand Reset { get { return ActionCommand.Create(Group, TargetId.System_Action_Reset); } }
            public static ActionCommand UserDataReset { get { return ActionCommand.Create(Group, TargetId.System_Action_UserDataReset); } }
            public static ActionCommand FactoryChangeableDataReset { get { return ActionCommand.Create(Group, TargetId.System_Action_FactoryChangeableDataReset); } }
            public static ActionCommand FactoryPermanentDataReset { get { return ActionCommand.Create(Group, TargetId.System_Action_FactoryPermanentDataReset); } }
            public static ActionCommand FullDataReset { get { return ActionCommand.Create(Group, TargetId.System_Action_FullDataReset); } }
            public static ActionCommand ClearForceUserConfigResetOccured { get { return ActionCommand.Create(Group, TargetId.System_Action_ClearForceUserConfigResetOccured); } }
        }

        public static class UserConfigurationGroup
        {
            const GroupId Group = GroupId.UserConfiguration;
            public static ActionCommand LoadFromFlash { get { return ActionCommand.Create(Group, TargetId.UserConfiguration_Action_Load); } }
            /// <summary>
            /// Unlike LoadFromFlash this is a method, not a property; neither one sends a payload.
            /// </summary>
            public static ActionCommand SaveRamToFlash() { return ActionCommand.Create(Group, TargetId.UserConfiguration_Action_Save); }
        }


        public static class ImuGroup
        {
            const GroupId Group = GroupId.IMU;
            public static ActionCommand Calibrate { get { return ActionCommand.Create(Group, TargetId.IMU_Action_Calibrate); } }
        }

        public static class LedGroup
        {
            const GroupId Group = GroupId.LED;
            public static ActionCommand Previous { get { return ActionCommand.Create(Group, TargetId.LED_Action_Previous); } }
            /// <summary>
            /// The payload is whatever parameters.GetBytes yields, copied into an array by ToArray.
            /// </summary>
            public static ActionCommand Configure(LedConfigurationParameters parameters) { return ActionCommand.Create(Group, TargetId.LED_Action_Config, parameters.GetBytes().ToArray()); }
            /// <summary>
            /// The payload is exactly three bytes, in red, green, blue order.
            /// </summary>
            public static ActionCommand FixedColor(byte red, byte green, byte blue) { return ActionCommand.Create(Group, TargetId.LED_Action_FixedColour, new byte[] { red, green, blue }); }
        }

        public static class OledDisplayGroup
        {
            const GroupId Group = GroupId.OLEDDisplay;
            public static ActionCommand Blank { get { return ActionCommand.Create(Group, TargetId.OLED_Action_Blank); } }
            public static ActionCommand Blit(byte[] bitMap, bool useXBMFormat = false)
            {
                // The length must be exactly 256 bytes, or the method throws before any command is
                // built.
                if(bitMap.Length != 256)
                {
                    throw new ArgumentException("bitMap must be 256bytes");
                }
                // The flag only selects the Blit or BlitXbm target; the bitmap array itself is
                // passed unchanged as the payload.
                return ActionCommand.Create(Group, useXBMFormat ? TargetId.OLED_Action_BlitXbm : TargetId.OLED_Action_Blit, bitMap);
            }
        }

        public static class OledDisplayUIGroup
        {
            const GroupId Group = GroupId.OLEDDisplayUI;
            public static ActionCommand Previous()
            {
                return ActionCommand.Create(Group, TargetId.OLEDUI_Action_Previous);
            }

            public static ActionCommand Configure(OledConfigurationParameters parameters) { return ActionCommand.Create(Group, TargetId.OLEDUI_Action_Config, parameters.GetBytes().ToArray()); }
        }

        public static class VibratorGroup
        {
            const GroupId Group = GroupId.Vibrator;
            public static ActionCommand Vibrate(byte onPeriod10ms, byte offPeriod10ms, ushort totalDuration10ms, byte driveStrengthPercent)
            {
                // The payload is five bytes: on, off, the two bytes of totalDuration10ms in
                // machine byte order from BitConverter, then drive strength; on a little-endian
                // host, 10, 5, 300 (0x012C), 80 gives {10, 5, 0x2C, 0x01, 80}.
                return ActionCommand.Create(Group, TargetId.Vibrator_Action_Vibrate, new byte[] { onPeriod10ms, offPeriod10ms }.Concat(BitConverter.GetBytes(totalDuration10ms)).Concat(new byte[] { driveStrengthPercent }).ToArray());
            }
            public static ActionCommand VibrateCancel()
            {
                // Sends no payload, only the cancel target.
                return ActionCommand.Create(Group, TargetId.Vibrator_Action_VibrateCancel);
            }
        }

        public static class TestGroup
        {
            const GroupId Group = GroupId.Test;
            /// <summary>
            /// Like the other groups, this property builds a payload-free command on each read.
            /// </summary>
            public static ActionCommand ConfigStorageErase { get { return ActionCommand.Create(Group, TargetId.TestGroup_Action_ConfigStorageErase); } }
        }
    }
}
