/*
 * Builds GetOption requests, each naming a group and a target within that group, with an optional
 * payload. One nested static class per group exposes ready-made requests as properties or factory
 * methods. Every one goes through the internal Create, so group and target come from the GroupId
 * and TargetId enums. CreateUnsafe is the public route that takes raw bytes instead, for
 * combinations the enums do not name. Both constructors fix the command to CommandId.GetOption
 * before handing everything to GeneralControlCommand.
 */
using ZMouseApi.Reports;

namespace ZMouseApi
{
    public class GetOptionCommand : GeneralControlCommand
    {
        private const CommandId Command = CommandId.GetOption;

        /// <summary>
        /// Protected, so instances come from the factory members rather than direct construction.
        /// </summary>
        protected GetOptionCommand( GroupId groupId, TargetId targetId, byte[] data = null )
            : base( CommandId.GetOption, groupId, targetId, data )
        {
        }

        /// <summary>
        /// The command enum is cast to byte to reach the base constructor's byte overload. Nothing
        /// checks that groupId or targetId are defined values.
        /// </summary>
        protected GetOptionCommand( byte groupId, byte targetId, byte[] data = null )
            : base( (byte) CommandId.GetOption, groupId, targetId, data )
        {
        }

        /// <summary>
        /// Internal, so outside callers are limited to the named requests below or to CreateUnsafe.
        /// </summary>
        internal static GetOptionCommand Create( GroupId groupId, TargetId targetId,  byte[] data = null )
        {
            return new GetOptionCommand( groupId, targetId, data );
        }

        /// <summary>
        /// Accepts any byte pair. For example, CreateUnsafe(0x7F, 0x01) builds a request even if
        /// neither value names a known group or target.
        /// </summary>
        public static GetOptionCommand CreateUnsafe( byte groupId, byte targetId, byte[] data = null )
        {
            return new GetOptionCommand( groupId, targetId, data );
        }

        /// <summary>
        /// Requests that describe the device's own option layout. Unlike the other groups, some of
        /// these carry the queried group and target as payload bytes.
        /// </summary>
        public static class ControlGroup
        {
            private const GroupId Group = GroupId.Control;

            /// <summary>
            /// Each property access builds a new command object rather than returning a cached one.
            /// </summary>
            public static GetOptionCommand GroupCount
            {
                get { return Create( GroupId.Control, TargetId.Control_Option_GroupCount, null ); }
            }

            /// <summary>
            /// The payload is a single byte naming the group to describe.
            /// </summary>
            public static GetOptionCommand GroupDetailsFor( byte group )
            {
                return Create( GroupId.Control, TargetId.Control_Option_GroupDetails, new[] {group} );
            }

            /// <summary>
            /// The payload order is group, then target. For example, GroupOptionDetailsFor(3, 5)
            /// sends {3, 5} under target Control_Option_OptionDetails.
            /// </summary>
            public static GetOptionCommand GroupOptionDetailsFor( byte group, byte target )
            {
                return Create( GroupId.Control, TargetId.Control_Option_OptionDetails, new[] {group, target} );
            }

            /// <summary>
            /// Uses the same two-byte payload as GroupOptionDetailsFor but addresses the action
            /// details target.
            /// </summary>
            public static GetOptionCommand GroupActionDetailsFor( byte group, byte target )
            {
                return Create( GroupId.Control, TargetId.Control_Option_ActionDetails, new[] {group, target} );
            }
        }

        /// <summary>
        /// None of these sends a payload, so the target id alone selects what is queried.
        /// </summary>
        public static class SystemGroup
        {
            private const GroupId Group = GroupId.System;

            public static GetOptionCommand DebugEnabled
            {
                get { return Create( GroupId.System, TargetId.System_Option_DebugEnable, null ); }
            }

            public static GetOptionCommand SystemEventReportEnabled
            {
                get { return Create( GroupId.System, TargetId.System_Option_EventReportEnable, null ); }
            }

            public static GetOptionCommand CpuUniqueId
            {
                get { return Create( GroupId.System, TargetId.System_Option_CpuUniqueId, null ); }
            }

            public static GetOptionCommand SerialNumber
            {
                get { return Create( GroupId.System, TargetId.System_Option_SerialNumber, null ); }
            }

            public static GetOptionCommand BuildCode
            {
                get { return Create( GroupId.System, TargetId.System_Option_BuildCode, null ); }
            }

            public static GetOptionCommand BuildDate
            {
                get { return Create( GroupId.System, TargetId.System_Option_BuildDate, null ); }
            }

            public static GetOptionCommand ProductVersion
            {
                get { return Create( GroupId.System, TargetId.System_Option_ProductVersion, null ); }
            }

            public static GetOptionCommand HardwareVersion
            {
                get { return Create( GroupId.System, TargetId.System_Option_HardwareVersion, null ); }
            }

            public static GetOptionCommand ForceUserConfigResetOccured
            {
                get { return Create( GroupId.System, TargetId.System_Option_ForceUserConfigResetOccured, null ); }
            }

            public static GetOptionCommand ResetInformation
            {
                get { return Create( GroupId.System, TargetId.System_Option_ResetInformation, null ); }
            }
        }

        /// <summary>
        /// Uses the same target ids that SetOptionCommand.EventsGroup.HidEnable and InputEnable
        /// write.
        /// </summary>
        public static class EventsGroup
        {
            private const GroupId Group = GroupId.Events;

            public static GetOptionCommand HidEnabled
            {
                get { return Create( GroupId.Events, TargetId.Events_Option_HIDEnable, null ); }
            }

            public static GetOptionCommand InputEnabled
            {
                get { return Create( GroupId.Events, TargetId.Events_Option_InputEnable, null ); }
            }
        }

        /// <summary>
        /// RamConfigData and FlashConfigData address separate targets, so each is queried
        /// independently.
        /// </summary>
        public static class UserConfigurationGroup
        {
            private const GroupId Group = GroupId.UserConfiguration;

            public static GetOptionCommand RamConfigData
            {
                get { return Create( GroupId.UserConfiguration, TargetId.UserConfiguration_Option_RamConfigData, null ); }
            }

            public static GetOptionCommand FlashConfigData
            {
                get { return Create( GroupId.UserConfiguration, TargetId.UserConfiguration_Option_FlashConfigData, null ); }
            }

            public static GetOptionCommand ConfigDataInfo
            {
                get { return Create( GroupId.UserConfiguration, TargetId.UserConfiguration_Option_ConfigDataInfo, null ); }
            }

            public static GetOptionCommand CurrentProfile
            {
                get { return Create( GroupId.UserConfiguration, TargetId.UserConfiguration_Option_CurrentProfile, null ); }
            }
        }

        /// <summary>
        /// Targets match those written by SetOptionCommand.SurfaceMovementGroup.LiftOff and Dpi.
        /// </summary>
        public static class SurfaceMovementGroup
        {
            private const GroupId Group = GroupId.SurfaceMovement;

            public static GetOptionCommand LiftOff
            {
                get { return Create( GroupId.SurfaceMovement, TargetId.SurfaceMovement_Option_Liftoff, null ); }
            }

            public static GetOptionCommand DPI
            {
                get { return Create( GroupId.SurfaceMovement, TargetId.SurfaceMovement_Option_Dpi, null ); }
            }
        }

        public static class ForceGroup
        {
            private const GroupId Group = GroupId.Force;

            /// <summary>
            /// This is the same target that SetOptionCommand.ForceGroup.CalibrationData writes with
            /// the 28-byte block from ForceCalibrationData.GetBytes.
            /// </summary>
            public static GetOptionCommand CalibrationData
            {
                get
                {
                    return Create( GroupId.Force, TargetId.Force_Option_CalibrationData, null );
                }
            }
        }

        /// <summary>
        /// Queries the aux port sense and device id targets, each without a payload.
        /// </summary>
        public static class AuxPortGroup
        {
            private const GroupId Group = GroupId.AuxPort;

            public static GetOptionCommand SenseVoltage
            {
                get
                {
                    return Create( GroupId.AuxPort, TargetId.AuxPort_Option_Sense, null );
                }
            }

            public static GetOptionCommand DeviceId
            {
                get
                {
                    return Create( GroupId.AuxPort, TargetId.AuxPort_Option_DeviceId, null );
                }
            }
        }


        /// <summary>
        /// ScratchData shares its target with SetOptionCommand.TestGroup.ScratchData.
        /// </summary>
        public static class TestGroup
        {
            private const GroupId Group = GroupId.Test;

            public static GetOptionCommand ScratchData
            {
                get
                {
                    return Create( GroupId.Test, TargetId.TestGroup_Option_ScratchData, null );
                }
            }

            public static GetOptionCommand ConfigStorage
            {
                get
                {
                    return Create( GroupId.Test, TargetId.TestGroup_Option_ConfigStorage, null );
                }
            }

            public static GetOptionCommand FactoryChangeableRegion
            {
                get
                {
                    return Create( GroupId.Test, TargetId.TestGroup_Option_FactoryChangeableRegion, null );
                }
            }
        }
    }
}
