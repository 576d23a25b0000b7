/*
 * Wraps a system-event configuration so that its event code can be bound and edited. The Code
 * setter hands the new value, the wrapped object and the property name to SetProperty. This action
 * has no display label and returns an empty string for it.
 */
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class SystemEventInputAction : InputAction
    {
        private readonly SystemEventInputActionType _systemEventInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _systemEventInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return string.Empty; }
        }

        public SystemEventCode Code
        {
            get { return _systemEventInputActionType.Code; }
            set { SetProperty(_systemEventInputActionType, "Code", value); }
        }

        public SystemEventInputAction(SystemEventInputActionType systemEventInputActionType)
        {
            _systemEventInputActionType = systemEventInputActionType;
        }
    }
}
