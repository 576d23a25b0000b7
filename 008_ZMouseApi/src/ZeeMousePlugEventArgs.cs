/*
 * Holds a single settable device path string, with no validation.
 */
namespace ZMouseApi
{
    using ZMouseApi.LowLevel;

    public class ZeeMousePlugEventArgs
    {
        public string DevicePath { get; set; }
    }
}
