using System;

namespace ZMouseApi
{
    public enum LedOverrideMode : byte
    {
        SetValue = 0,
        HueRotation = 1,
    }
}

namespace ZMouseApi.Reports
{
    public class GeneralControlCommand : IPacket
    {
        public enum CommandId : byte
        {
            GetOption = 0,
            SetOption = 1,
            Action = 2,
            Extended = 3,
        }

        public enum GroupId : byte
        {
            Control = 0,
            System = 1,
            Events = 5,
            UserConfiguration = 10,
            SurfaceMovement = 15,
            IMU = 20,
            Force = 25,
            LED = 30,
            OLEDDisplay = 35,
            OLEDDisplayUI = 37,
            Vibrator = 40,
            AuxPort = 45,
            Test = 60,
        }

        [Flags]
        public enum CommandFlags : byte
        {
            Start = 0x40,
            More = 0x80,
        }

        public enum TargetId : byte
        {
            Control_Option_GroupCount = 1,
            Control_Option_GroupDetails = 2,
            Control_Option_OptionDetails = 3,
            Control_Option_ActionDetails = 4,

            System_Option_DebugEnable = 1,
            System_Option_EventReportEnable = 5,
            System_Option_CpuUniqueId = 10,
            System_Option_SerialNumber = 15,
            System_Option_BuildCode = 16,
            System_Option_BuildDate = 17,
            System_Option_ProductVersion = 18,
            System_Option_HardwareVersion = 19,
            System_Option_ForceUserConfigResetOccured = 50,
            System_Option_ResetInformation = 60,
            System_Action_StartBootloader = 1,
            System_Action_Reset = 2,
            System_Action_UserDataReset = 30,
            System_Action_FactoryChangeableDataReset = 35,
            System_Action_FactoryPermanentDataReset = 40,
            System_Action_FullDataReset = 45,
            System_Action_ClearForceUserConfigResetOccured = 50,

            Events_Option_HIDEnable = 1,
            Events_Option_InputEnable = 10,

            UserConfiguration_Option_RamConfigData = 1,
            UserConfiguration_Option_FlashConfigData = 2,
            UserConfiguration_Option_ConfigDataInfo = 10,
            UserConfiguration_Option_TogglePeriod = 20,
            UserConfiguration_Option_CurrentProfile = 30,
            UserConfiguration_Action_Save = 1,
            UserConfiguration_Action_Load = 2,

            SurfaceMovement_Option_Liftoff = 1,
            SurfaceMovement_Option_Dpi = 3,

            IMU_Action_Calibrate = 1,

            Force_Option_CalibrationData = 1,

            LED_Option_Override = 1,
            LED_Action_Previous = 1,
            LED_Action_Config = 2,
            LED_Action_FixedColour = 2,

            OLED_Option_Override = 1,
            OLED_Option_Enable = 2,
            OLED_Action_Blank = 1,
            OLED_Action_Blit = 5,
            OLED_Action_BlitXbm = 10,
            OLED_Action_Update = 50,

            OLEDUI_Option_Override = 1,
            OLEDUI_Action_Previous = 1,
            OLEDUI_Action_Config = 2,

            Vibrator_Option_Override = 1,
            Vibrator_Action_Vibrate = 1,
            Vibrator_Action_VibrateCancel = 2,

            AuxPort_Option_Override = 1,
            AuxPort_Option_Power = 5,
            AuxPort_Option_Sense = 10,
            AuxPort_Option_DeviceId = 12,
            AuxPort_Option_Uart = 15,

            TestGroup_Option_ScratchData = 1,
            TestGroup_Option_ConfigStorage = 2,
            TestGroup_Option_FactoryChangeableRegion = 3,
            TestGroup_Option_OnetimeFlash = 4,
            TestGroup_Action_ConfigStorageErase = 1,
            TestGroup_Action_FactoryChangeableRegionErase = 2,
        }

        protected byte CommandAndGroupId;
        protected byte[] Data;
        protected int DataIndex;
        protected byte TargetIdByte;
        public CommandFlags Flags { get; protected set; }

        public byte Sequence { get; protected set; }

        public GeneralControlCommand()
        {
        }

        protected GeneralControlCommand(
                CommandId commandId,
                GroupId groupId,
                TargetId targetId,
                byte[] data = null)
                : this((byte)commandId, (byte)groupId, (byte)targetId, data)
        { }

        protected GeneralControlCommand(
                byte commandId,
                byte groupId,
                byte targetId,
                byte[] data = null)
        {
            SetCommandAndGroup(commandId, groupId);
            TargetIdByte = targetId;
            Data = data;
            Flags = CommandFlags.Start;
            if (data != null && data.Length > MaxPayLoadLength)
            {
                Flags |= CommandFlags.More;
            }
        }
        
        public const int PacketLength = 64;
        public const int FlagsOffset = 5;
        public const int SerialNumberLength = 9;
        public const int UniqueIdLength = 10;
        public const int MaxPayLoadLength = 58;
        public const int LockKeyLength = 8;

        public byte[] GetPacketBytes()
        {
            var header = new[]
            {
                (byte) ZeeReportId.GeneralControlOutput,
                (byte) CommandPacketType.Command,
                CommandAndGroupId,
                TargetIdByte,
                Sequence,
                (byte) Flags
            };
            if (Data != null && Data.Length != 0)
            {
                var dataLength = Data.Length - DataIndex > MaxPayLoadLength ? MaxPayLoadLength : Data.Length - DataIndex;
                header[FlagsOffset] = (byte)((byte)Flags | dataLength);
                var bytes = new byte[header.Length + dataLength];
                Array.Copy(header, bytes, header.Length);
                Array.Copy(Data, DataIndex, bytes, header.Length, dataLength);
                return bytes;
            }
            return header;
        }

        protected void SetCommandAndGroup(byte commandId, byte groupId)
        {
            CommandAndGroupId = (byte) ((commandId << 6) | groupId);
        }
        protected void SetCommandAndGroup(CommandId commandId, GroupId groupId)
        {
            SetCommandAndGroup((byte) commandId, (byte) groupId);
        }

        public bool TryToIncrementSequenceNumberAndStepToNextData()
        {
            if (Data == null || Data.Length - DataIndex <= MaxPayLoadLength)
            {
                return false; //we are already on last packet or past it
            }
            if (Flags.HasFlag(CommandFlags.Start)) //clear start bit from flags - we are resending first packet as more packets
            {
                Flags &= ~CommandFlags.Start;
            }
            Sequence++;
            DataIndex += MaxPayLoadLength;
            var remainingData = Data.Length - DataIndex;
            if (remainingData <= MaxPayLoadLength)
            {
                Flags &= ~CommandFlags.More;
            }
            return true; //we have incremented the sequence number, and setup to redo this command with next data
        }
    }
}
