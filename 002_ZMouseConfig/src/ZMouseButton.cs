/*
 * Defines the mouse's physical buttons as a closed set of static instances, each pairing a name
 * key with a ButtonInputParameter. AllZMouseButtons collects them by reflection and caches the
 * result, while ZMouseForceButtons picks a fixed five. IsValid accepts only those static
 * instances. ToString translates the name key through one function shared by all buttons and falls
 * back to the default object text when none has been set.
 */
using System;
using System.Linq;
using System.Reflection;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig
{
    public class ZMouseButton
    {
        public string KeyName { get; set; }
        public ButtonInputParameter Id { get; set; }

        /// <summary>
        /// Thirteen buttons. Each KeyName is the key passed to the translation function.
        /// </summary>
        public static readonly ZMouseButton
            Left = new ZMouseButton("MouseButtonLeft", ButtonInputParameter.Left),
            Right = new ZMouseButton("MouseButtonRight", ButtonInputParameter.Right),
            Middle = new ZMouseButton("MouseButtonMiddle", ButtonInputParameter.Middle),
            ThumbBottom = new ZMouseButton("MouseButtonThumbBottom", ButtonInputParameter.ThumbBottom),
            ThumbTop = new ZMouseButton("MouseButtonThumbTop", ButtonInputParameter.ThumbTop),
            EdgeFront = new ZMouseButton("MouseButtonEdgeFront", ButtonInputParameter.EdgeFront),
            EdgeRear = new ZMouseButton("MouseButtonEdgeRear", ButtonInputParameter.EdgeRear),
            FingertipLeft = new ZMouseButton("MouseButtonFingertipLeft", ButtonInputParameter.FingertipLeft),
            FingertipRight = new ZMouseButton("MouseButtonFingertipRight", ButtonInputParameter.FingertipRight),
            TriggerLeftPush = new ZMouseButton("MouseButtonTriggerLeftPush", ButtonInputParameter.TriggerLeftPush),
            TriggerLeftPull = new ZMouseButton("MouseButtonTriggerLeftPull", ButtonInputParameter.TriggerLeftPull),
            TriggerRightPush = new ZMouseButton("MouseButtonTriggerRightPush", ButtonInputParameter.TriggerRightPush),
            TriggerRightPull = new ZMouseButton("MouseButtonTriggerRightPull", ButtonInputParameter.TriggerRightPull);

        /// <summary>
        /// Built on first access from every static field typed ZMouseButton, which gives the
        /// thirteen buttons. The cached array field does not match that type. Later reads reuse the
        /// array.
        /// </summary>
        public static ZMouseButton[] AllZMouseButtons => _allZMouseButtons ?? (_allZMouseButtons =
            typeof(ZMouseButton).GetRuntimeFields().Where(fi => fi.IsStatic && fi.FieldType == typeof(ZMouseButton)).Select(fi => (ZMouseButton)fi.GetValue(null)).ToArray());
        /// <summary>
        /// A new five-element array is created on each access, so callers may change it freely.
        /// </summary>
        public static ZMouseButton[] ZMouseForceButtons => new[] { Left, Right, Middle, FingertipLeft, FingertipRight };

        /// <summary>
        /// Contains relies on Equals, which this class does not override, so only the exact static
        /// instances count. A separate object with the same name and Id is invalid.
        /// </summary>
        public bool IsValid => AllZMouseButtons.Contains(this);

        private ZMouseButton(string keyName, ButtonInputParameter id)
        {
            KeyName = keyName;
            Id = id;
        }

        private static ZMouseButton[] _allZMouseButtons;

        /// <summary>
        /// Shared by all buttons and set through SetInternationalisationFunction.
        /// </summary>
        private static Func<string, string> _internationalisedStringFunction;

        public static void SetInternationalisationFunction(Func<string, string> function)
        {
            _internationalisedStringFunction = function;
        }

        /// <summary>
        /// Unlike MediaKeyCode, the fallback is object's default text (the type name), not KeyName.
        /// </summary>
        public override string ToString()
        {
            if (_internationalisedStringFunction != null)
            {
                return _internationalisedStringFunction(KeyName);
            }
            else
            {
                return base.ToString();
            }
        }
    }
}
