/*
 * Wraps a keyboard-key output item so the UI can edit its key code and button transition. Every
 * property reads from and writes to the wrapped item. A null key code can only be set through
 * NullifyKeycode, because the KeyCode setter ignores null.
 */
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class KeyboardKeyOutputAction : OutputAction
    {
        public readonly KeyboardKeyOutputActionItem KeyboardKeyOutputActionItem;

        public override OutputActionItem SpecificOutputActionItem
        {
            get { return this.KeyboardKeyOutputActionItem; }
        }

        public override string OutputDisplayString
        {
            get
            {
                // Formats as the key code followed by a suffix: Up adds nothing, which leaves a
                // trailing space; PartiallyDown adds ▲; and any other state adds ▼.
                return string.Format("{0} {1}", this.KeyCode,
                    this.TransitionType == ButtonState.Up ? string.Empty : 
                        this.TransitionType == ButtonState.PartiallyDown ? "▲" : "▼");
            }
        }

        public KeyCode KeyCode
        {
            get
            {
                return this.KeyboardKeyOutputActionItem.KeyCode;
            }
            set
            {
                // Null is dropped silently, so the key code cannot be cleared through this setter.
                if (value == null)
                    return;

                this.SetProperty(this.KeyboardKeyOutputActionItem, nameof(this.KeyboardKeyOutputActionItem.KeyCode), value, nameof(this.KeyCode));
            }
        }

        public ButtonState TransitionType
        {
            get { return this.KeyboardKeyOutputActionItem.ButtonState; }
            set { this.SetProperty(this.KeyboardKeyOutputActionItem, nameof(this.KeyboardKeyOutputActionItem.ButtonState), value, nameof(this.TransitionType)); }
        }

        public KeyboardKeyOutputAction(KeyboardKeyOutputActionItem keyboardKeyOutputActionItem)
        {
            this.KeyboardKeyOutputActionItem = keyboardKeyOutputActionItem;

            // This is to ensure the combobox does not default to the Empty OutputActionTypeId
            // The text displayed then in the description area will be helpful to users
            this.DesiredOutputActionTypeId = OutputActionTypeId.KeyboardKeyOutput;
        }

        /// <summary>
        /// Clears the key code directly on the item, which the KeyCode setter refuses to do. It
        /// then raises KeyCode so the bound views refresh; the base override also raises IsValid
        /// and OutputDisplayString.
        /// </summary>
        public void NullifyKeycode()
        {
            this.KeyboardKeyOutputActionItem.KeyCode = null;
            this.OnPropertyChanged(nameof(this.KeyCode));
        }
    }
}
