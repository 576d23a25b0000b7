/*
 * Base class for output action items: each subclass supplies its TypeId, DataType and Parameters,
 * and the item content is the type-id byte followed by those parameters, with no variable content.
 * Clone makes a shallow copy and then gives the LED and OLED items their own parameter objects, so
 * edits to a copy do not reach the original. Create is the factory that turns a type id into a
 * fresh default instance of the matching subclass and throws for unknown ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseConfig.Items
{
    public abstract class OutputActionItem : GeneralItem
    {
        public override ItemType ItemType => ItemType.OutputAction;

        public abstract DataType DataType { get; }

        /// <summary>
        /// Sealed so every subclass serialises through GetBytes; VariableContent is likewise sealed
        /// to an empty array, so output actions carry no variable part.
        /// </summary>
        public sealed override IEnumerable<byte> ItemContent => GetBytes();

        public sealed override IEnumerable<byte> VariableContent => new byte[0];

        public abstract OutputActionEnums.OutputActionTypeId TypeId { get; }

        /// <summary>
        /// The attribute excludes this from Json.NET serialisation, so JSON output holds the
        /// subclass's own properties and not these bytes.
        /// </summary>
        [JsonIgnore]
        public abstract IEnumerable<byte> Parameters { get; }

        /// <summary>
        /// The base accepts everything; subclasses that need checks override this.
        /// </summary>
        public virtual bool IsValid => true;

        internal IEnumerable<byte> GetBytes()
        {
            // Example: a type id of value 5 with parameters {1, 2} yields {5, 1, 2}. Concat is
            // deferred, so the parameter sequence is enumerated only when the result is.
            return new[] {(byte) TypeId}.Concat(Parameters);
        }

        /// <summary>
        /// Virtual so subclasses with other reference-type state can deepen the copy; the base
        /// handles only the LED and OLED parameter objects.
        /// </summary>
        public virtual OutputActionItem Clone()
        {
            // MemberwiseClone copies fields shallowly, so every reference-type field of the clone
            // still points at the original's object until it is replaced below.
            OutputActionItem clone = (OutputActionItem) MemberwiseClone();

            // The branch is chosen by TypeId, and the casts then assume the matching runtime
            // class; a mismatch would throw InvalidCastException.
            if (TypeId == OutputActionEnums.OutputActionTypeId.ConfigureLed)
            {
                LedSetOutputActionItem c = (LedSetOutputActionItem) clone;

                // A new LedConfigurationParameters with each of the five values copied, so
                // changing the clone's LED settings leaves the original untouched.
                c.LedConfigurationParameters = new LedConfigurationParameters
                {
                    Mode = ((LedSetOutputActionItem) this).LedConfigurationParameters.Mode,
                    Brightness = ((LedSetOutputActionItem) this).LedConfigurationParameters.Brightness,
                    Colour1 = ((LedSetOutputActionItem) this).LedConfigurationParameters.Colour1,
                    Colour2 = ((LedSetOutputActionItem) this).LedConfigurationParameters.Colour2,
                    Duration10ms = ((LedSetOutputActionItem) this).LedConfigurationParameters.Duration10ms
                };
            }
            else if (TypeId == OutputActionEnums.OutputActionTypeId.ConfigureDisplay)
            {
                OledSetOutputActionItem c = (OledSetOutputActionItem) clone;

                // The display item gets the same treatment: Mode and Message are copied into a new
                // OledConfigurationParameters.
                c.OledConfigurationParameters = new OledConfigurationParameters
                {
                    Mode = ((OledSetOutputActionItem) this).OledConfigurationParameters.Mode,
                    Message = ((OledSetOutputActionItem) this).OledConfigurationParameters.Message
                };
            }
            else if (TypeId == OutputActionEnums.OutputActionTypeId.ConfigureDisplayFlash)
            {
                OledFlashOutputActionItem c = (OledFlashOutputActionItem) clone;

                // The flash item gets its own OledConfigurationParameters in the same way, copied
                // from this OledFlashOutputActionItem.
                c.OledConfigurationParameters = new OledConfigurationParameters
                {
                    Mode = ((OledFlashOutputActionItem) this).OledConfigurationParameters.Mode,
                    Message = ((OledFlashOutputActionItem) this).OledConfigurationParameters.Message
                };
            }

            // Every other item type is returned as the plain shallow copy.
            return clone;
        }

        /// <summary>
        /// Maps each known OutputActionTypeId to a new instance of its subclass with that class's
        /// defaults; callers get a distinct object on every call.
        /// </summary>
        public static OutputActionItem Create(OutputActionEnums.OutputActionTypeId id)
        {
            // Several ids map to classes with other names, for example SystemMute to
            // SystemOutputActionItem and ConfigureDisplay to OledSetOutputActionItem.
            switch (id)
            {
                case OutputActionEnums.OutputActionTypeId.DoNothing:
                    return new DoNothingOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.MousePointer:
                    return new MousePointerOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.MouseButton:
                    return new MouseButtonOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.MouseScroll:
                    return new MouseScrollOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.KeyboardKey:
                    return new KeyboardKeyOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.JoystickStick:
                    return new JoystickStickOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.JoystickButton:
                    return new JoystickButtonOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.SystemMute:
                    return new SystemOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.HapticFeedback:
                    return new HapticFeedbackOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ProfileSelect:
                    return new ProfileSelectOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.DpiSelect:
                    return new DpiSelectOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.LiftOffSelect:
                    return new LiftOffSelectOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ConfigureDpi:
                    return new DpiConfigureOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ConfigureLed:
                    // ConfigureLed creates LedSetOutputActionItem, the class that Clone casts to
                    // for this id; keep the two in step.
                    return new LedSetOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ConfigureScroll:
                    return new ScrollConfigureOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ConfigureClick:
                    return new ClickConfigureOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ConfigureDisplay:
                    return new OledSetOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.GoToOutputAction:
                    return new GoToOutputActionOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.AlternateOutputActions:
                    return new AlternateOutputActionsOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.JoystickSlider:
                    return new JoystickSliderOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ProfileJump:
                    return new ProfileJumpOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.Wait:
                    return new WaitOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.KeyboardKeyString:
                    return new KeyboardKeyStringOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ConfigureDisplayFlash:
                    // ConfigureDisplayFlash likewise pairs with the OledFlashOutputActionItem cast
                    // in Clone.
                    return new OledFlashOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.KeyboardMedia:
                    return new KeyboardMediaOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.JoystickHatBool:
                    return new JoystickHatBoolOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.GamepadStick:
                    return new GamepadStickOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.GamepadTrigger:
                    return new GamepadTriggerOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.GamepadButton:
                    return new GamepadButtonOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.GamepadDpadBool:
                    return new GamepadDpadBoolOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.XboxStick:
                    return new XboxStickOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.XboxTrigger:
                    return new XboxTriggerOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.XboxButton:
                    return new XboxButtonOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.XboxDpadBool:
                    return new XboxDpadBoolOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.GameDeviceSelect:
                    return new GameDeviceSelectOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.LedPrevious:
                    return new LedPreviousOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.OledPrevious:
                    return new OledPreviousOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.ImuAnglesZero:
                    return new ImuAnglesZeroOutputActionItem();
                case OutputActionEnums.OutputActionTypeId.StopLooping:
                    return new StopLoopingOutputActionItem();
                default:
                    // Any id without a case, including values outside the enum, throws
                    // ArgumentOutOfRangeException carrying the id as the actual value.
                    throw new ArgumentOutOfRangeException(nameof(id), id, null);
            }
        }
    }
}
