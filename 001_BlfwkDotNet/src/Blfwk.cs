using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace BlfwkDotNet
{
    /// <summary>
    /// Static P/Invoke surface over the native blfwk_wrapper library, plus managed wrappers that
    /// copy native output buffers into arrays. Every call takes the updater pointer from Connect
    /// and reports errors through a StringBuilder and its length.
    /// </summary>
    public static class Blfwk
    {
        /// <summary>
        /// Number of times to retry Blfwk function when the function fails due to InvalidResponse error.
        /// </summary>
        private const int NumberOfRetries = 5;

        /// <summary>
        /// Amount of time in ms to wait between attempts to call Blfwk functions when the function fails due to InvalidResponse error.
        /// </summary>
        private const int RetryIntervalMs = 200;

        /// <summary>
        /// Connects to target becoming the calling thread's connected instance of Blfwk to be used with future calls until this function's called again
        /// </summary>
        /// <param name="updater">Returns a pointer to the KBoot object that represents the connection to the target</param>
        /// <param name="vid">Vendor ID for target device</param>
        /// <param name="pid">Product ID for target device</param>
        /// <param name="errorMessage">Buffer to receive error messages if there was a problem</param>
        /// <param name="maxErrorMessageLen">The number of bytes available in errorMessage for writing messages</param>
        /// <returns>0 if success; otherwise one of BlfwkStatus</returns>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "connect")]
        public static extern int Connect(out IntPtr updater,
                                         short vid, short pid,
                                         StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Disconnects Blfwk connection and cleans up resources
        /// </summary>
        /// <param name="updater">pointer to the KBoot object that represents the connection to the target</param>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "disconnect")]
        public static extern void Disconnect(IntPtr updater);

        /// <summary>
        /// Internal use only. Must call GetProperty() which marshalls get_property() result for use in managed code otherwise the IntPtr returned is meaningless
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "getProperty")]
        private static extern int DoGetProperty(IntPtr updater,
                                                BootloaderProperty property,
                                                IntPtr result,
                                                int maxExpectedResultLength, out int actualResultLength,
                                                StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Returns the flash size through an out parameter instead of the GetProperty array, so no
        /// unmanaged buffer is needed.
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "getFlshSize")]
        public static extern int GetFlashSizeByPtr(IntPtr updater, out uint flashSize,
                                      StringBuilder errorMessage, uint maxErrorMessageLen);


        /// <summary>
        /// Returns the flash sector size through an out parameter.
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "getSectorSize")]
        public static extern int GetSectorSizeByPtr(IntPtr updater, out uint sectorSize,
                                      StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Writes buffer to target flash
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "writeFlashData")]
        public static extern int WriteFlashData(IntPtr updater, uint start_address,
                                                byte[] buffer, uint dataLength,
                                                StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Erases range of flash
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "eraseFlashRegion")]
        public static extern int EraseFlashRegion(IntPtr updater, uint start_address, uint length,
                                                  StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Erases all flash
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "eraseFlashAll")]
        public static extern int EraseFlashAll(IntPtr updater, uint memoryId,
                                               StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Erases all flash from unsecured state
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "eraseAllUnsecure")]
        public static extern int EraseAllUnsecure(IntPtr updater,
                                               StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Resets target
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "reset")]
        public static extern int Reset(IntPtr updater,
                                       StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Unlocks target with a key given as bytes
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "unlockWithKey")]
        public static extern int UnlockWithKey(IntPtr updater, byte[] key,
                                               StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Unlocks target with a key given as a string
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "unlockWithStringKey")]
        public static extern int UnlockWithStringKey(IntPtr updater, string key,
                                               StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Function callback for flashFirmwareWithProgressCallback()
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProgressCallback(int percent, int segmentIndex, int segmentCount);

        /// <summary>
        /// Flashes firmware from a file with path "fileName" to target at optional "baseAddress" with callback function to be called while flashing the firmware. This callback allows the application to indicate progress.
        /// </summary>
        /// <param name="updater">pointer to the KBoot object that represents the connection to the target</param>
        /// <param name="fileName">burn file to write. Firmware will be parsed if need be.</param>
        /// <param name="baseAddress">base address for where the contents of the firmware will be written to flash</param>
        /// <param name="callback">function callback</param>
        /// <param name="errorMessage">a buffer large enough to receive error messages</param>
        /// <param name="maxErrorMessageLen">the maximum error message length</param>
        /// <returns>0 if success; otherwise one of BlfwkStatus</returns>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "flashFirmwareWithProgressCallback")]
        public static extern int FlashFirmwareWithProgressCallback(IntPtr updater, 
                                                                   string fileName, uint baseAddress, ProgressCallback callback,
                                                                   StringBuilder errorMessage, uint maxErrorMessageLen);

        /// <summary>
        /// Reads target flash
        /// </summary>
        [DllImport("blfwk_wrapper", CallingConvention = CallingConvention.Cdecl, EntryPoint = "readFlash")]
        private static extern int DoReadFlash(IntPtr updater, uint address, int length, IntPtr pResult,
                                              StringBuilder errorMessage, uint maxErrorMessageLen);


        /// <summary>
        /// Retries an erase or write function single on the assumption it is the target rejecting the host data rate 
        /// and will be able to sync with the host on this second try, pretending it is the very first time its received a command.
        /// Retry this way so as to make error handling simpler the end user app having to do this.Most handling of flash lock errors etc. should be done before calling this function
        /// </summary>
        /// <param name="functionName">Name of the function. Passed so that it can easily be included in progress updates</param>
        /// <param name="function">A function that invokes a Blfwk function. This function returns 1 for success; 0 for failure</param>
        /// <param name="errorMessage">A buffer to which the Blfwk function should write the cause for failure. The contents of this buffer also used for logging.</param>
        /// <param name="log">Optional callback for logging.</param>
        /// <returns>true if function called successfully, otherwise false</returns>
        public static async Task<bool> InvokeWithRetriesAsync(string functionName, Func<StringBuilder, uint, int> function, StringBuilder errorMessage, Action<string> log = null)
        {
            // Up to NumberOfRetries attempts with RetryIntervalMs between them, so a call that
            // never succeeds returns false after about 5 × 200 = 1000 ms of waiting.
            for (int i = 0; i < NumberOfRetries; ++i)
            {
                // The same buffer serves every attempt, so a message from an earlier failure must
                // not carry into the next attempt or its log line.
                errorMessage.Clear(); // Clear since only using one buffer
                // The delay comes before every attempt, including the first, so even a first-try
                // success costs 200 ms.
                await Task.Delay(RetryIntervalMs);
                // Capacity, not Length, is passed as the buffer size because Length is zero right
                // after Clear. Only a return of 1 counts as success; any other value is treated as
                // failure.
                if (function(errorMessage, (uint)errorMessage.Capacity) == 1)
                {
                    // Attempt numbers are logged one-based, for example "attempt 1 of 5" when i is
                    // 0.
                    log?.Invoke(string.Format("Successful Blfwk call on attempt {0} of {1} to {2}.", i + 1, NumberOfRetries, functionName));
                    return true;
                }
                else
                {
                    // The log line includes whatever text the function left in the buffer on this
                    // attempt.
                    log?.Invoke(string.Format("Failed Blfwk call on attempt {0} of {1} to {2}. Error: {3}", i + 1, NumberOfRetries, functionName, errorMessage));
                }
            }
            // Reached only when every attempt failed; the buffer still holds the error text from
            // the last attempt.
            return false;
        }

        /// <summary>
        /// Wraps DoGetProperty to marshall the result, IntPtr, to managed memory as an int array of length actualResultLength for simpler consumption in .NET
        /// </summary>
        public static int GetProperty(IntPtr updater,
                               BootloaderProperty property, out int[] result,
                               StringBuilder errorMessage, uint maxErrorMessageLen)
        {
            // up to two words on current KBoot implementation
            // Eight bytes hold the two 32-bit words that match the limit of 2 passed to
            // DoGetProperty.
            IntPtr propertyValues = Marshal.AllocHGlobal(8 /* max 2 ints in KBoot*/);
            int numResults;
            // The maximum length argument counts ints, not bytes, so 2 here matches the 8 bytes
            // allocated above.
            int status = Blfwk.DoGetProperty(updater, property, propertyValues, 2, out numResults, errorMessage, maxErrorMessageLen);

            // The array length comes from the count the native side reports, and the copy below
            // trusts that count. A status other than 0 still goes through the copy with whatever
            // count was returned.
            result = new int[numResults];
            Marshal.Copy(propertyValues, result, 0, numResults);
            // The native buffer is freed only after its contents have been copied into the managed
            // array.
            Marshal.FreeHGlobal(propertyValues); 

            // The native status is passed back unchanged; result is filled in even when the call
            // failed.
            return status;
        }

        /// <summary>
        /// Wraps DoReadFlash to marshall the result, IntPtr, to managed memory as a byte array of the requested length for simpler consumption in .NET
        /// </summary>
        public static int ReadFlash(IntPtr updater, uint address, int length, out byte[] result,
                                     StringBuilder errorMessage, uint maxErrorMessageLen)
        {
            // The native side writes up to length bytes into this unmanaged block.
            IntPtr readResults = Marshal.AllocHGlobal(length);
            int status = Blfwk.DoReadFlash(updater, address, length, readResults, errorMessage, maxErrorMessageLen);

            // The managed array always has the requested length, not the number of bytes actually
            // read, so on failure it holds whatever the unmanaged block contained.
            result = new byte[length];
            Marshal.Copy(readResults, result, 0, length);
            // The unmanaged block is released right after the copy and is never exposed to the
            // caller.
            Marshal.FreeHGlobal(readResults);

            return status;
        }
    }
}
