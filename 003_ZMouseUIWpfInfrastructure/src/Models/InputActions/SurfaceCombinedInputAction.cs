/*
 * Adapts a combined surface-movement config object for the UI. It exposes direction, CountDivisor
 * and Repeat, each stored on the wrapped config object. The display string is built on every read
 * from those three values. Direction None with a divisor of 1 on repeat reads as plain mouse
 * movement. The action always reports the mouse-movement user input type.
 */
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class SurfaceCombinedInputAction : InputAction, IUserInputTypeInputAction
    {
        private readonly SurfaceCombinedInputActionType _surfaceCombinedInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _surfaceCombinedInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return GetInputDisplayString(); }
        }

        public SurfaceDirection Direction
        {
            get { return _surfaceCombinedInputActionType.Direction; }
            set
            {
                SetProperty(_surfaceCombinedInputActionType, nameof(SurfaceCombinedInputActionType.Direction), value, nameof(Direction));
            }
        }

        public ushort CountDivisor
        {
            get { return _surfaceCombinedInputActionType.CountDivisor; }
            set
            {
                SetProperty(_surfaceCombinedInputActionType, nameof(SurfaceCombinedInputActionType.CountDivisor), value, nameof(CountDivisor));
            }
        }

        public bool Repeat
        {
            get { return _surfaceCombinedInputActionType.Repeat; }
            set
            {
                SetProperty(_surfaceCombinedInputActionType, nameof(SurfaceCombinedInputActionType.Repeat), value, nameof(Repeat));
            }
        }

        public SurfaceCombinedInputAction(SurfaceCombinedInputActionType surfaceCombinedInputActionType)
        {
            _surfaceCombinedInputActionType = surfaceCombinedInputActionType;
        }

        public UiConstants.UserInputType InputActionUserInputType
        {
            get
            {
                return UiConstants.UserInputType.MouseMovement;
            }
        }

        private string GetInputDisplayString()
        {
            // All three conditions must hold for this case. For example, if Repeat is false or
            // CountDivisor is 2, the formatted text below is used instead.
            if (Direction == SurfaceDirection.None && CountDivisor == 1 && Repeat)
            {
                return DisplayStrings.UserInputTypeMouseMovement;
            }
            // Four arguments are passed. The first is the direction's option label with a leading
            // space, or empty for None. Then come the every or after label, the divisor itself,
            // and the singular unit label only when the divisor is 1. First throws if the
            // direction has no entry in SurfaceDirectionOptions.
            return string.Format(DisplayStrings.SurfaceCombinedInputDisplayFormat, Direction != SurfaceDirection.None ? $" {DisplayStringCollections.SurfaceDirectionOptions.First(s => s.Value == Direction).Key}" : string.Empty, Repeat ? DisplayStrings.SurfaceCombinedEveryLabel : DisplayStrings.SurfaceCombinedAfterLabel, CountDivisor, CountDivisor == 1 ? DisplayStrings.SurfaceCombinedUnitLabel : DisplayStrings.SurfaceCombinedUnitsLabel);
        }
    }
}
