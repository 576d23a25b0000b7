/*
 * Adapts a surface config object for the UI. It exposes direction, CountDivisor and Repeat, all
 * stored on the wrapped config object. Unlike the combined variant, it does not report a user
 * input type. Its display string is the raw values, not resource text.
 */
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class SurfaceInputAction : InputAction
    {
        private readonly SurfaceInputActionType _surfaceInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _surfaceInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get
            {
                    // The three values are joined by single spaces using their default text. For
                    // example, Direction None, CountDivisor 1 and Repeat true give "None 1 True".
                    return $"{Direction} {CountDivisor} {Repeat}";
            }
        }

        public SurfaceDirection Direction
        {
            get { return _surfaceInputActionType.Direction; }
            set
            {
                SetProperty(_surfaceInputActionType, nameof(SurfaceInputActionType.Direction), value, nameof(Direction));
            }
        }

        public ushort CountDivisor
        {
            get { return _surfaceInputActionType.CountDivisor; }
            set
            {
                // Writes go through the base class into the wrapped config object. The getter
                // above reads the stored ushort back from there.
                SetProperty(_surfaceInputActionType, nameof(SurfaceInputActionType.CountDivisor), value, nameof(CountDivisor));
            }
        }

        public bool Repeat
        {
            get { return _surfaceInputActionType.Repeat; }
            set
            {
                SetProperty(_surfaceInputActionType, nameof(SurfaceInputActionType.Repeat), value, nameof(Repeat));
            }
        }

        public SurfaceInputAction(SurfaceInputActionType surfaceInputActionType)
        {
            _surfaceInputActionType = surfaceInputActionType;
        }
    }
}
