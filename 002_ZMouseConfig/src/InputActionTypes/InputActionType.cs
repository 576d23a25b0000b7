/*
 * Base for every input trigger. Each subclass reports an Id and the DataType of value it produces,
 * and packs its settings into the Parameters byte sequence. It checks those settings in IsValid
 * and copies itself through Clone. Create turns a stored InputActionTypeId back into a fresh
 * instance with default settings, which callers then fill in. Parameters is built from the other
 * properties each time it is read, so it is never stored.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig.SubTypes;
using Newtonsoft.Json;

namespace ZMouseConfig.InputActionTypes
{
    public abstract class InputActionType
    {
        /// <summary>
        /// Kind of value the trigger delivers. Some subclasses derive it from their settings
        /// instead of returning a fixed value.
        /// </summary>
        public abstract DataType DataType { get; }

        public abstract InputActionEnums.InputActionTypeId Id { get; }

        /// <summary>
        /// Returns a new object with that subclass's property defaults, not a copy of any existing
        /// trigger. Any id without a case below, including an undefined value cast into the enum,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static InputActionType Create(InputActionEnums.InputActionTypeId id)
        {
            switch (id)
            {
                case InputActionEnums.InputActionTypeId.AuxDeviceStream:
                    return new AuxDeviceStreamInputActionType();
                case InputActionEnums.InputActionTypeId.AuxDeviceToggle:
                    return new AuxDeviceToggleInputActionType();
                case InputActionEnums.InputActionTypeId.ButtonStream:
                    return new ButtonStreamInputActionType();
                case InputActionEnums.InputActionTypeId.ButtonToggle:
                    return new ButtonToggleInputActionType();
                case InputActionEnums.InputActionTypeId.ForceRange:
                    return new ForceRangeInputActionType();
                case InputActionEnums.InputActionTypeId.ForceRegionStream:
                    return new ForceRegionStreamInputActionType();
                case InputActionEnums.InputActionTypeId.ForceRegionToggle:
                    return new ForceRegionToggleInputActionType();
                case InputActionEnums.InputActionTypeId.ImuAngleRange:
                    return new ImuAngleRangeInputActionType();
                case InputActionEnums.InputActionTypeId.ImuAngleRegionStream:
                    return new ImuAngleRegionStreamInputActionType();
                case InputActionEnums.InputActionTypeId.ImuAngleRegionToggle:
                    return new ImuAngleRegionToggleInputActionType();
                case InputActionEnums.InputActionTypeId.KeyboardStream:
                    return new KeyboardStreamInputActionType();
                case InputActionEnums.InputActionTypeId.KeyboardToggle:
                    return new KeyboardToggleInputActionType();
                case InputActionEnums.InputActionTypeId.Scroll:
                    return new ScrollInputActionType();
                case InputActionEnums.InputActionTypeId.SurfaceCombined:
                    return new SurfaceCombinedInputActionType();
                case InputActionEnums.InputActionTypeId.Surface:
                    return new SurfaceInputActionType();
                case InputActionEnums.InputActionTypeId.SystemEvent:
                    return new SystemEventInputActionType();
                default:
                    throw new ArgumentOutOfRangeException(nameof(id), id, null);
            }
        }

        /// <summary>
        /// Default for subclasses that do not override it: every setting combination counts as
        /// valid.
        /// </summary>
        public virtual bool IsValid => true;

        /// <summary>
        /// Json.NET skips this property, so serialized triggers hold only their settings, and the
        /// bytes are rebuilt from those settings after loading.
        /// </summary>
        [JsonIgnore] public abstract IEnumerable<byte> Parameters { get; }

        /// <summary>
        /// Each override builds a new instance of its own class and copies every setting into it.
        /// </summary>
        public abstract InputActionType Clone();
    }
}
