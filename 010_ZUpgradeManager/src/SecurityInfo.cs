using System;
using System.Linq;
using Newtonsoft.Json;

namespace ZUpgradeManager
{
    /// <summary>
    /// Class used to hold information required to unlock Z mouse bootloader.
    /// </summary>
    public class SecurityInfo
    {
        /// <summary>
        /// Serial number
        /// </summary>
        [JsonProperty]
        public byte[] SerialNumber { get; protected set; }

        /// <summary>
        /// Security Key, offset into device HMAC key array
        /// </summary>
        [JsonProperty]
        public byte[] SecurityKey { get; protected set; }

        /// <summary>
        /// 12 byte unique id used in HMAC calculation
        /// </summary>
        [JsonProperty]
        public byte[] UniqueId { get; protected set; }

        /// <summary>
        /// Convenience property to return <see cref="UniqueId"/> as a hex string
        /// </summary>
        public string UniqueIdAsString
        {
            get
            {
                return String.Join(String.Empty, UniqueId.Select(b => b.ToString("X2")));
            }
        }

        /// <summary>
        /// Convenience property to return <see cref="SerialNumber"/> as a uint64
        /// </summary>
        public ulong SerialNumberAsUint64
        {
            get
            {
                return ConvertSerialNumberToUint64(SerialNumber);
            }
        }

        /// <summary>
        /// Convenience property to return <see cref="SecurityKey"/> as a hex string
        /// </summary>
        public string SecurityKeyAsString
        {
            get
            {
                return String.Join(String.Empty, SecurityKey.Select(b => b.ToString("X2")));
            }
        }

        /// <summary>
        /// Construct <see cref="SecurityInfo"/> from three byte arrays
        /// </summary>
        /// <param name="serialNum">Serial Number bytes</param>
        /// <param name="securityKey">KEY bytes</param>
        /// <param name="uniqueId">UNIQUE_ID bytes</param>
        public SecurityInfo(byte[] serialNum, byte[] securityKey, byte[] uniqueId)
        {
            this.SerialNumber = serialNum;
            this.SecurityKey = securityKey;
            this.UniqueId = uniqueId;
        }

        public static ulong ConvertSerialNumberToUint64(byte[] serialNumber)
        {
            // Z serial numbers are two bytes shorter than the 8 bytes needed for the conversion.
            // pad it out with 0's to avoid the exception.
            return BitConverter.ToUInt64(serialNumber.Concat(new byte[2]).ToArray(), 0);
        }
    }
}
