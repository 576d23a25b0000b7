/*
 * Adapts a scroll-wheel config object for the UI. It exposes direction, CountDivisor and Repeat,
 * each read from and written to the wrapped config object. The display string is built from a
 * resource format and a push or pull label chosen by direction. The action always reports the
 * scroll-wheel user input type.
 */
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class ScrollInputAction : InputAction, IUserInputTypeInputAction
    {
        private readonly ScrollInputActionType _scrollInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _scrollInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get
            {
                // Neutral puts an empty string into the format and Up puts the push label. Any
                // other direction falls through to the pull label.
                return string.Format(DisplayStrings.ScrollInputActionLabelFormat,
                    ScrollWheelDirection == ScrollWheelDirection.Neutral
                        ? string.Empty
                        : ScrollWheelDirection == ScrollWheelDirection.Up
                            ? DisplayStrings.PushLabel
                            : DisplayStrings.PullLabel);
            }
        }

        public ScrollWheelDirection ScrollWheelDirection
        {
            get { return _scrollInputActionType.ScrollWheelDirection; }
            set
            {
                SetProperty(_scrollInputActionType, nameof(ScrollInputActionType.ScrollWheelDirection), value, nameof(ScrollWheelDirection));
            }
        }

        public ushort CountDivisor
        {
            get { return _scrollInputActionType.CountDivisor; }
            set
            {
                // The value is stored as a ushort on the config object. Writes go through the base
                // class rather than into a field here.
                SetProperty(_scrollInputActionType, nameof(ScrollInputActionType.CountDivisor), value, nameof(CountDivisor));
            }
        }

        public bool Repeat
        {
            get { return _scrollInputActionType.Repeat; }
            set
            {
                SetProperty(_scrollInputActionType, nameof(ScrollInputActionType.Repeat), value, nameof(Repeat));
            }
        }

        public ScrollInputAction(ScrollInputActionType scrollInputActionType)
        {
            _scrollInputActionType = scrollInputActionType;
        }

        /// <summary>
        /// This is fixed for the type. It does not depend on the direction or count settings.
        /// </summary>
        public UiConstants.UserInputType InputActionUserInputType
        {
            get { return UiConstants.UserInputType.ScrollWheel; }
        }
    }
}
