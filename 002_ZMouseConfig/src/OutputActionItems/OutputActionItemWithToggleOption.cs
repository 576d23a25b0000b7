/*
 * Base for button-like actions whose behaviour is stored as one ToggleOptions flags value.
 * ButtonState and UsesData are two views over that value: ButtonState sets the tap or down-toggle
 * bit, and UsesData adds or removes the UsesData bit, which in turn picks the reported data type.
 * Subclasses write the flags as a byte into their parameters.
 */
using ZMouseConfig.Items;
using ZMouseConfig.SubTypes;
using ZMouseConfig.OutputActionEnums;

namespace ZMouseConfig.OutputActionItems
{
    public abstract class OutputActionItemWithToggleOption : OutputActionItem

    {
        public ButtonState ButtonState
        {
            get
            {
                // IsTap is checked first, so if both bits were set the state reads as Tap.
                if (ToggleOptionFlags.HasFlag(ToggleOptions.IsTap))
                {
                    return ButtonState.Tap;
                }
                else if (ToggleOptionFlags.HasFlag(ToggleOptions.IsDownToggle))
                {
                    return ButtonState.DownOn;
                }

                return ButtonState.UpOff;
            }
            set
            {
                // Each branch replaces the whole flags value, so the UsesData bit read here is
                // put back afterwards.
                var usesData = UsesData;
                switch (value)
                {
                    case ButtonState.Tap:
                        ToggleOptionFlags = ToggleOptions.IsTap;
                        break;
                    case ButtonState.DownOn:
                        ToggleOptionFlags = ToggleOptions.IsDownToggle;
                        break;
                    default:
                        ToggleOptionFlags = ToggleOptions.None;
                        break;
                }
                UsesData = usesData;
            }
        }

        public bool UsesData
        {
            get => ToggleOptionFlags.HasFlag(ToggleOptions.UsesData);
            set
            {
                ToggleOptionFlags = value
                    ? ToggleOptionFlags | ToggleOptions.UsesData
                    : ToggleOptionFlags & ~ToggleOptions.UsesData;
            }
        }

        public sealed override DataType DataType => UsesData ? DataType.OneBool : DataType.Trigger;

        /// <summary>
        /// Defaults to IsTap without UsesData, so a new item reads as Tap with the Trigger data
        /// type.
        /// </summary>
        protected ToggleOptions ToggleOptionFlags { get; set; } = ToggleOptions.IsTap;

        /// <summary>
        /// Valid only when no bit above the lowest three is set, e.g. a value of 5 passes but 8
        /// fails.
        /// </summary>
        public override bool IsValid => (int)ToggleOptionFlags == ((int) ToggleOptionFlags & 7);
    }
}
