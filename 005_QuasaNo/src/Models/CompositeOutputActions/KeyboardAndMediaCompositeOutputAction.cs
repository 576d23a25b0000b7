/*
 * Lets a mapping send a normal key, a media key or a text string by choosing among three inner
 * actions according to the key-code list in use. Setting KeyCodesSource moves SelectedOutputAction
 * to the matching action. In the other direction, when no list is known and the selection changes,
 * UpdateKeyCodesSourceFromKeyCode finds the list that holds the current key code.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class KeyboardAndMediaCompositeOutputAction : CompositeOutputAction
    {
        private KeyboardKeyOutputAction _keyboardKeyOutputAction;
        private KeyboardMediaOutputAction _keyboardMediaOutputAction;
        private KeyboardKeyStringOutputAction _keyboardKeyStringOutputAction;
        private List<IKeyCode> _keyCodesSource;

        public KeyboardKeyOutputAction KeyboardKeyOutputAction
        {
            get => _keyboardKeyOutputAction;
            set => SetOutputActionProperty(ref _keyboardKeyOutputAction, value);
        }

        public KeyboardMediaOutputAction KeyboardMediaOutputAction
        {
            get => _keyboardMediaOutputAction;
            set => SetOutputActionProperty(ref _keyboardMediaOutputAction, value);
        }

        public KeyboardKeyStringOutputAction KeyboardKeyStringOutputAction
        {
            get => _keyboardKeyStringOutputAction;
            set => SetOutputActionProperty(ref _keyboardKeyStringOutputAction, value);
        }

        public List<IKeyCode> KeyCodesSource
        {
            get => _keyCodesSource;
            set
            {
                // The old list is kept so that the switch below runs only when a non-null list
                // replaces a different one.
                var prev = _keyCodesSource;
                SetProperty(ref _keyCodesSource, value);
                if (KeyCodesSource != null && KeyCodesSource != prev)
                {
                    // The text and media lists are matched by reference. For example, picking the
                    // media list while the key action is selected moves the selection to the media
                    // action, and any other list selects the plain key action.
                    if (value == KeyCode.TextStringKeyCodeSource && SelectedOutputAction != KeyboardKeyStringOutputAction )
                    {
                        SelectedOutputAction = KeyboardKeyStringOutputAction;
                    }
                    else if (value == MediaKeyCode.MediaKeyCodes && SelectedOutputAction != KeyboardMediaOutputAction)
                    {
                        SelectedOutputAction = KeyboardMediaOutputAction;
                    }
                    else if (value != KeyCode.TextStringKeyCodeSource && value != MediaKeyCode.MediaKeyCodes && SelectedOutputAction != KeyboardKeyOutputAction)
                    {
                        SelectedOutputAction = KeyboardKeyOutputAction;
                    }

                    // This runs on every real change of list, even when the selection already
                    // matched.
                    KeyboardKeyOutputAction.NullifyKeycode();
                }
            }
        }

        public override UiConstants.UserOutputType UserOutputType => UiConstants.UserOutputType.KeyboardAndMedia;

        public KeyboardAndMediaCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping)
        {
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The list is filled only when none is set, so a list chosen through KeyCodesSource is
            // not overwritten by a later selection change.
            if (KeyCodesSource == null && propertyName == nameof(SelectedOutputAction))
            {
                UpdateKeyCodesSourceFromKeyCode();
            }
        }

        internal void UpdateKeyCodesSourceFromKeyCode()
        {
            IKeyCode keycode = null;
            if (SelectedOutputAction == KeyboardKeyStringOutputAction)
            {
                // Writing the field bypasses the setter, so the selection switch in KeyCodesSource
                // does not run again.
                _keyCodesSource = KeyCode.TextStringKeyCodeSource;
                return;
            }
            if (SelectedOutputAction == KeyboardKeyOutputAction)
            {
                keycode = KeyboardKeyOutputAction.KeyCode;
            }
            else if (SelectedOutputAction == KeyboardMediaOutputAction)
            {
                keycode = KeyboardMediaOutputAction.MediaKeyCode;
            }

            // Takes the first category list that contains the key code and yields null when no
            // list holds it. If the selection is none of the three actions, the search is for a
            // null code.
            _keyCodesSource = DisplayStringCollections.KeyCodeCategories.Select(kvp => kvp.Value).FirstOrDefault(l => l.Contains(keycode));
        }

        protected override void UpdateOutputs()
        {
        }
    }
}
