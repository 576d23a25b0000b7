namespace ZUpgradeManager
{
    /// <summary>
    /// Result of an upgrade
    /// </summary>
    public class UpgradeResult
    {
        public string ResultString { get; protected set; }

        public bool Succeeded { get; protected set; }

        public string Message { get; protected set; }

        public int ResultCode { get; protected set; }

        /// <summary>
        /// Return instance of <see cref="UpgradeResult"/> that does not indicate success or failure of an upgrade
        /// </summary>
        public static UpgradeResult Empty
        {
            get
            {
                return new UpgradeResult
                {
                    Succeeded = false,
                    ResultString = "Empty",
                    Message = "Empty"
                };
            }
        }

        /// <summary>
        /// Return Success instance of <see cref="UpgradeResult"/>
        /// </summary>
        public static UpgradeResult Success
        {
            get
            {
                return new UpgradeResult { Succeeded = true };
            }
        }

        /// <summary>
        /// Return failure instance of <see cref="UpgradeResult"/> indicating a failure because server does not know about the target hardware
        /// </summary>
        public static UpgradeResult FailureUnknownMouse
        {
            get
            {
                return new UpgradeResult
                {
                    Succeeded = false,
                    ResultString = "UpgradeFailureUnknownMouse",
                    ResultCode = 1
                };
            }
        }

        /// <summary>
        /// Hide default constructor
        /// </summary>
        protected UpgradeResult()
        {
            this.ResultString = string.Empty;
            this.ResultCode = 0;
            this.Message = string.Empty;
        }

        /// <summary>
        /// Return failure instance of <see cref="UpgradeResult"/> indicating failure while trying to read serial number and
        /// unique id from device
        /// </summary>
        /// <param name="message">Failure message</param>
        /// <returns>Failure instance of <see cref="UpgradeResult"/></returns>
        public static UpgradeResult FailureReadingMouse(string message)
        {
            return new UpgradeResult
            {
                Succeeded = false,
                ResultString = "UpgradeFailureFailedToReadMouse",
                Message = message,
                ResultCode = 2
            };
        }

        /// <summary>
        /// Return failure instance of <see cref="UpgradeResult"/> indicating failure while connecting to
        /// device bootloader.
        /// </summary>
        /// <param name="message">Failure message</param>
        /// <returns>Failure instance of <see cref="UpgradeResult"/></returns>
        public static UpgradeResult FailureConnectingToBootloader(string message)
        {
            return new UpgradeResult
            {
                Succeeded = false,
                ResultString = "UpgradeFailureConnectingToBootloader",
                Message = message,
                ResultCode = 3
            };
        }

        /// <summary>
        /// Return failure instance of <see cref="UpgradeResult"/> indicating failure to unlock bootloader
        /// </summary>
        /// <param name="message">Failure message</param>
        /// <returns>Failure instance of <see cref="UpgradeResult"/></returns>
        public static UpgradeResult FailedToUnlock(string message)
        {
            return new UpgradeResult
            {
                Succeeded = false,
                ResultString = "FailedToUnlock",
                Message = message,
                ResultCode = 4
            };
        }

        /// <summary>
        /// Return failure instance of <see cref="UpgradeResult"/> indicating failure when trying to read serial number and unique id from
        /// device bootloader
        /// </summary>
        /// <param name="message">Failure message</param>
        /// <returns>Failure instance of <see cref="UpgradeResult"/></returns>
        public static UpgradeResult FailureReadingSerial(string message)
        {
            return new UpgradeResult
            {
                Succeeded = false,
                ResultString = "FailedToReadSerialNumber",
                Message = message,
                ResultCode = 5
            };
        }

        /// <summary>
        /// Return failure instance of <see cref="UpgradeResult"/> indicating failure while installing firmware image
        /// </summary>
        /// <param name="message">Failure message</param>
        /// <returns>Failure instance of <see cref="UpgradeResult"/></returns>
        public static UpgradeResult FailureInstallingFirmware(string message)
        {
            return new UpgradeResult
            {
                Succeeded = false,
                ResultString = "FailedToInstallFirmware",
                Message = message,
                ResultCode = 6
            };
        }

        /// <summary>
        /// Fails because application failed to contact the server
        /// </summary>
        public static UpgradeResult FailureContactingServer(bool networkException, string result)
        {
            return new UpgradeResult
            {
                Succeeded = false,
                ResultString = "FailedToContactServer",
                Message = $"Failed to contact server: {(networkException ? "a network exception occured" : result)}",
                ResultCode = 7
            };
        }

        /// <summary>
        /// Fails because upgrade is already in progress
        /// </summary>
        public static UpgradeResult UpgradeAlreadyInProgress()
        {
            return new UpgradeResult
            {
                Succeeded = false,
                ResultString = "UpgradeAlreadyInProgress",
                ResultCode = 8
            };
        }
    }
}
