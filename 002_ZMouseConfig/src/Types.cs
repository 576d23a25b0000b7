using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.Types
{
    public class Colour
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public IEnumerable<byte> GetBytes() => new[] { R, G, B };
    }

    /// <summary>
    /// The logo LED settings, sent by the LED output action and by the LED configure command.
    /// </summary>
    public class LedConfigurationParameters
    {
        public LedConfigMode Mode { get; set; }

        /// <summary>
        /// A percentage.
        /// </summary>
        public byte Brightness { get; set; } = 100;

        public Colour Colour1 { get; set; } = new Colour();
        public Colour Colour2 { get; set; } = new Colour();

        /// <summary>
        /// The colour cycle's period, in 10 ms units.
        /// </summary>
        public ushort Duration10ms { get; set; }

        /// <summary>
        /// Mode, brightness, both colours as R, G, B, then the duration in host byte order.
        /// </summary>
        public IEnumerable<byte> GetBytes()
        {
            return new[] { (byte)Mode, Brightness }.Concat(Colour1.GetBytes()).Concat(Colour2.GetBytes())
                .Concat(BitConverter.GetBytes(Duration10ms));
        }
    }

    /// <summary>
    /// The display settings, sent by the display output actions and by the display configure
    /// command.
    /// </summary>
    public class OledConfigurationParameters
    {
        public OledConfigMode Mode { get; set; }

        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// The mode; a message mode adds the message's length and its ASCII characters, up to 255.
        /// </summary>
        public IEnumerable<byte> GetBytes()
        {
            if (Mode != OledConfigMode.CustomMessage)
                return new[] { (byte)Mode };

            var message = Encoding.ASCII.GetBytes(Message ?? string.Empty).Take(255).ToArray();
            return new[] { (byte)Mode, (byte)message.Length }.Concat(message);
        }
    }

    /// <summary>
    /// How deep a profile jump goes: the number of profile indexes that follow.
    /// </summary>
    public enum ProfileJumpLevel : byte
    {
        None = 0,
        Profile = 1,
        SubProfile = 2
    }

    /// <summary>
    /// A profile jump or profile change from the mouse's system event report: report id, event
    /// type, the level, then one profile index per level (0xFF selects none).
    /// </summary>
    public class ProfileJumpParameters
    {
        public ProfileJumpLevel Levels { get; }
        public byte[] Indexes { get; }

        public ProfileJumpParameters(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 3)
                return;

            Levels = (ProfileJumpLevel)bytes[2];
            if (bytes.Length >= 3 + (int)Levels)
                Indexes = bytes.Skip(3).Take((int)Levels).ToArray();
        }
    }

    /// <summary>
    /// A profile select request from the mouse's system event report: report id, event type, the
    /// level, then the selection type, as the profile select output action sends them.
    /// </summary>
    public class ProfileSelectParameters
    {
        public ProfileSelectLevel Level { get; } = ProfileSelectLevel.Invalid;
        public SelectionType SelectionType { get; }

        public ProfileSelectParameters(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 4)
                return;

            Level = (ProfileSelectLevel)bytes[2];
            SelectionType = (SelectionType)bytes[3];
        }
    }
}
