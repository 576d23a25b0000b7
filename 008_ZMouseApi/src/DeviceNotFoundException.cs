/*
 * Message-only exception type used to signal that a device was not found.
 */
using System;

namespace ZMouseApi
{
    public class DeviceNotFoundException : Exception
    {
        public DeviceNotFoundException (string msg) : base(msg) {}
    }
}
