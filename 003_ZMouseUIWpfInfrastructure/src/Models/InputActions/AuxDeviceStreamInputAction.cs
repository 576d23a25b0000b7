/*
 * Wraps an aux-device-stream input action type so the UI can edit its numeric code. The wrapped
 * type object is reported as the specific input action type and also holds the code, which is
 * shown as the display text.
 */
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.InputActionEnums;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class AuxDeviceStreamInputAction : InputAction
    {
        private readonly AuxDeviceStreamInputActionType _auxDeviceStreamInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _auxDeviceStreamInputActionType; }
        }

        public override string InputActionDisplayString
        {
            // Shows the bare code with no label; a Code of 12 displays as "12".
            get { return $"{Code}"; }
        }
        
        public ushort Code
        {
            // Reads straight from the wrapped type object, so this wrapper keeps no separate copy
            // of the code.
            get { return this._auxDeviceStreamInputActionType.Code; }
            set { this.SetProperty(this._auxDeviceStreamInputActionType, nameof(this._auxDeviceStreamInputActionType.Code), value, nameof(this.Code)); }
        }
        
        public AuxDeviceStreamInputAction(AuxDeviceStreamInputActionType auxDeviceStreamInputActionType)
        {
            this._auxDeviceStreamInputActionType = auxDeviceStreamInputActionType;
        }
    }
}
