/*
 * Adapts a force-range configuration object for data binding. The mouse button and the start and
 * end of the force range are read from, and written straight into, the wrapped object. The UI
 * works in whole percentages while the model stores tenths of a percent, and a display label is
 * built from all three values.
 */
using ZMouseConfig;
using ZMouseConfig.InputActionTypes;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    using System;

    public class ForceRangeInputAction : InputAction, IZMouseButtonInputAction
    {
        private readonly ForceRangeInputActionType _forceRangeInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _forceRangeInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return String.Format(DisplayStrings.ForceRangeLabelFormat, SelectedMouseButton, StartPercentage, EndPercentage); }
        }

        /// <summary>
        /// The getter divides the stored tenths by 10 and the setter multiplies by 10, so 25 is
        /// stored as 250 and reads back as 25. A value over 6553 makes value * 10 exceed 65535, and
        /// Convert.ToUInt16 then throws OverflowException; the same holds for EndPercentage.
        /// </summary>
        public ushort StartPercentage
        {
            get { return Convert.ToUInt16(_forceRangeInputActionType.Range.StartPercentageTenths / 10); }
            set { SetProperty(_forceRangeInputActionType.Range, "StartPercentageTenths", Convert.ToUInt16(value * 10)); }
        }

        public ushort EndPercentage
        {
            get { return Convert.ToUInt16(_forceRangeInputActionType.Range.EndPercentageTenths / 10); }
            set { SetProperty(_forceRangeInputActionType.Range, "EndPercentageTenths", Convert.ToUInt16(value * 10)); }
        }

        public ForceRangeInputAction(ForceRangeInputActionType forceRangeInputActionType)
        {
            _forceRangeInputActionType = forceRangeInputActionType;
        }

        public ZMouseButton SelectedMouseButton
        {
            get { return _forceRangeInputActionType.Button; }
            set { SetProperty(_forceRangeInputActionType, "Button", value); }
        }
    }
}
