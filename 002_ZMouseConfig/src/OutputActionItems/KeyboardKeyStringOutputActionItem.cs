/*
 * Trigger output action that sends text as one length byte followed by the string's ASCII bytes.
 * IsValid checks the string with a strict ASCII encoder before applying the length rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.OutputActionItems
{
    public class KeyboardKeyStringOutputActionItem : OutputActionItem
    {
        public override DataType DataType => DataType.Trigger;
        public override OutputActionEnums.OutputActionTypeId TypeId => OutputActionEnums.OutputActionTypeId.KeyboardKeyString;

        public string KeyString { get; set; } = string.Empty;

        /// <summary>
        /// For example, "Hi" gives 2, 0x48, 0x69. Convert.ToByte throws OverflowException for
        /// lengths over 255, and Encoding.ASCII replaces each non-ASCII character with '?'.
        /// </summary>
        public override IEnumerable<byte> Parameters => new[] { Convert.ToByte(KeyString.Length) }
                                                                 .Concat(Encoding.ASCII.GetBytes(KeyString));
        public override bool IsValid
        {
            get
            {
                try
                {
                    // The exception fallback makes any non-ASCII character throw
                    // EncoderFallbackException, which returns invalid below. Encoding.ASCII in
                    // Parameters would instead substitute such a character without error.
                    Encoding.GetEncoding("us-ascii",
                            EncoderFallback.ExceptionFallback,
                            DecoderFallback.ExceptionFallback)
                        .GetBytes(KeyString);
                    // Empty strings are rejected, and the length must be at most 255 so that it
                    // fits the prefix byte.
                    return !string.IsNullOrEmpty(KeyString) && KeyString.Length <= 255;
                }
                catch (EncoderFallbackException)
                {
                    return false;
                }
            }
        }
    }
}
