/*
 * Stand-in for the USB host side of the mouse, a host these machines lack: HidSharp's device list
 * holding one simulated mouse (see SimulatedMouse.cs). Install() makes it HidSharp's
 * DeviceList.Local, so 008's HidDeviceLoader finds the mouse; a program can be run against it with
 * DOTNET_STARTUP_HOOKS=<path>/ZMouseDevice.dll. Plug and Unplug raise DeviceList.Changed.
 */
using System.Collections.Generic;
using HidSharp;

namespace ZMouseDevice
{
    public class SimulatedDeviceList : DeviceList
    {
        public static SimulatedDeviceList Current { get; private set; }

        public SimulatedMouse Mouse { get; }

        private SimulatedDeviceList()
        {
            Mouse = new SimulatedMouse(this);
        }

        public static SimulatedDeviceList Install()
        {
            if (Current == null)
            {
                Current = new SimulatedDeviceList();
                // Local has no public setter.
                typeof(DeviceList).GetProperty(nameof(Local)).SetValue(null, Current);
            }
            return Current;
        }

        public override IEnumerable<Device> GetAllDevices()
        {
            return Mouse.Plugged ? new Device[] { Mouse } : new Device[0];
        }

        public override bool AreDriversBeingInstalled => false;

        public void Plug()
        {
            Mouse.Plugged = true;
            RaiseChanged();
        }

        /// <summary>Open streams fail from now on, as on a real removal.</summary>
        public void Unplug()
        {
            Mouse.Disconnect();
            RaiseChanged();
        }
    }
}

/// <summary>Entry point for DOTNET_STARTUP_HOOKS.</summary>
internal class StartupHook
{
    public static void Initialize()
    {
        ZMouseDevice.SimulatedDeviceList.Install();
    }
}
