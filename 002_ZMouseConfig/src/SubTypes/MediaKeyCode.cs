/*
 * Defines a fixed set of consumer-page media keys as static instances, each pairing a HID usage
 * value with a name key. Because the constructor is private, these instances are the only ones.
 * AllKeyCodes gathers every instance by reflection, while MediaKeyCodes lists a hand-picked
 * subset. ToString passes the name key through one translation function shared by all instances;
 * until SetInternationalisationFunction supplies one, it returns the raw key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZMouseConfig.SubTypes
{
    public class MediaKeyCode : IKeyCode
    {
        private static MediaKeyCode[] _allKeyCodes;

        /// <summary>
        /// The array is built on first access from every static field typed MediaKeyCode, which
        /// gives all fifteen keys. Neither MediaKeyCodes (a List) nor _allKeyCodes (an array)
        /// matches that field type, so both are excluded. Later reads return the cached array.
        /// </summary>
        public static MediaKeyCode[] AllKeyCodes => _allKeyCodes ?? (_allKeyCodes =
            typeof(MediaKeyCode).GetRuntimeFields().Where(fi => fi.IsStatic && fi.FieldType == typeof(MediaKeyCode)).Select(fi => (MediaKeyCode)fi.GetValue(null)).ToArray());

        /// <summary>
        /// The byte code is widened into the UInt16 HidPageValue.
        /// </summary>
        private MediaKeyCode(Byte code, string name)
        {
            HidPageValue = code;
            KeyName = name;
        }

        public UInt16 HidPageValue { get; }

        public string KeyName { get; }

        /// https://.com/questions/27494101/can-i-capture-the-hid-media-keys-media-player-play-pause-next-previous-etc
        /// https://www.usb.org/sites/default/files/documents/hut1_12v2.pdf Table 17 Consumer Page HUTRR39 
        public static readonly MediaKeyCode
            Play = new MediaKeyCode(0xB0, "Mediakey_Play"),
            Pause = new MediaKeyCode(0xB1, "Mediakey_Pause"),
            Record = new MediaKeyCode(0xB2, "Mediakey_Record"),
            FastForward = new MediaKeyCode(0xB3, "Mediakey_Fast_Forward"),
            Rewind = new MediaKeyCode(0xB4, "Mediakey_Rewind"),
            ScanNextTrack = new MediaKeyCode(0xB5, "Mediakey_Next_Track"),
            ScanPreviousTrack = new MediaKeyCode(0xB6, "Mediakey_Prev_Track"),
            Stop = new MediaKeyCode(0xB7, "Mediakey_Stop"),
            Eject = new MediaKeyCode(0xB8, "Mediakey_Eject"),
            StopEject = new MediaKeyCode(0xCC, "Mediakey_Stop_Eject"),
            PlayPause = new MediaKeyCode(0xCD, "Mediakey_Play_Pause"),
            PlaySkip = new MediaKeyCode(0xCE, "Mediakey_Play_Skip"),
            VolumeUp = new MediaKeyCode(0xE9, "Mediakey_Volume_Up"),
            VolumeDown = new MediaKeyCode(0xEA, "Mediakey_Volume_Down"),
            Mute = new MediaKeyCode(0xE2, "Mediakey_Mute");

        /// <summary>
        /// Ten of the fifteen keys. FastForward, Eject, StopEject, PlayPause and PlaySkip appear
        /// only in AllKeyCodes.
        /// </summary>
        public static List<IKeyCode> MediaKeyCodes = new List<IKeyCode>()
        {
            Play,
            Pause,
            Record,
            Rewind,
            ScanNextTrack,
            ScanPreviousTrack,
            Stop,
            VolumeUp,
            VolumeDown,
            Mute
        };

        public override string ToString()
        {
            if (_internationalisedStringFunction != null)
            {
                return _internationalisedStringFunction(KeyName);
            }
            else
            {
                return KeyName;
            }
        }

        /// <summary>
        /// Static, so a function set once applies to every instance. Passing null restores the raw
        /// KeyName.
        /// </summary>
        private static Func<string, string> _internationalisedStringFunction;

        public static void SetInternationalisationFunction(Func<string, string> function)
        {
            _internationalisedStringFunction = function;
        }
    }
}
