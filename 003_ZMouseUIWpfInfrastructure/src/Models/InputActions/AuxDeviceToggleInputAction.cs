/*
 * Adapts an auxiliary-device toggle config object for binding in the UI. Its getters read straight
 * from the wrapped config object. Its setters write back to that object through the base class, so
 * the config object stays the only store of the values.
 */
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class AuxDeviceToggleInputAction : InputAction, IToggleInputAction
    {
        private readonly AuxDeviceToggleInputActionType _auxDeviceToggleInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _auxDeviceToggleInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return $"{Code}"; }
        }

        public ushort Code
        {
            get { return _auxDeviceToggleInputActionType.Code; }
            set
            {
                // The same name serves as both the config property to write and the property
                // reported on this wrapper. This works because both are called Code.
                SetProperty(_auxDeviceToggleInputActionType, nameof(Code), value, nameof(Code));
            }
        }

        public ActiveStateOption ActiveState
        {
            get { return _auxDeviceToggleInputActionType.ActiveState; }
            set
            {
                // The write goes into the wrapped config object's ActiveState, not into a field
                // here. The getter above then reads the new value back from that object.
                SetProperty(_auxDeviceToggleInputActionType, nameof(ActiveState), value, nameof(ActiveState));
            }
        }

        public AuxDeviceToggleInputAction(AuxDeviceToggleInputActionType auxDeviceToggleInputActionType)
        {
            _auxDeviceToggleInputActionType = auxDeviceToggleInputActionType;
        }
    }
}
