/*
 * Maps an angle-range configuration with separate left and right ranges onto four editable angles
 * in degrees, together with axis and mirroring options and direction labels. The model stores
 * tenths of a degree: left angles are 180 minus the stored degrees, and right angles are the
 * stored degrees minus 180. The constructor and the Mirrored setter load the angles through
 * UpdateViewModelValues, and each angle setter writes all four bounds back through
 * UpdateModelValues. While mirrored, edits to a left angle are forwarded to the matching right
 * angle.
 */
using System;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class ImuAngleRangeInputAction : AngleInputAction
    {
        /// <summary>
        /// Offset that is subtracted from (left side) or added to (right side) the stored degrees.
        /// </summary>
        private const double Midpoint = 180;

        private const double RangeMultiplier = 10;

        private readonly ImuAngleRangeInputActionType _imuAngleRangeInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _imuAngleRangeInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return GetInputDisplayString(); }
        }

        /// <summary>
        /// Changing the axis also announces the label properties that are derived from it.
        /// </summary>
        public override AngleAxis Axis
        {
            get { return _imuAngleRangeInputActionType.Axis; }
            set
            {
                SetProperty(_imuAngleRangeInputActionType, "Axis", value);
                UpdateUiStrings();
            }
        }

        public bool Mirrored
        {
            get { return _imuAngleRangeInputActionType.Mirrored; }
            set
            {
                // The angles are reloaded from the model rather than copied from the left side.
                // Turning mirroring on therefore leaves the right angles as stored until a left
                // angle is next edited, and only the right-hand pair is announced as changed.
                SetProperty(_imuAngleRangeInputActionType, "Mirrored", value);
                UpdateViewModelValues();
                OnPropertyChanged("RightLowerAngle");
                OnPropertyChanged("RightUpperAngle");
            }
        }

        private ushort LeftStartDegreeTenths
        {
            get { return _imuAngleRangeInputActionType.LeftRange.StartDegreeTenths; }
            set { SetProperty(_imuAngleRangeInputActionType.LeftRange, "StartDegreeTenths", value); }
        }

        private ushort LeftEndDegreeTenths
        {
            get { return _imuAngleRangeInputActionType.LeftRange.EndDegreeTenths; }
            set { SetProperty(_imuAngleRangeInputActionType.LeftRange, "EndDegreeTenths", value); }
        }

        private ushort RightStartDegreeTenths
        {
            get { return _imuAngleRangeInputActionType.RightRange.StartDegreeTenths; }
            set { SetProperty(_imuAngleRangeInputActionType.RightRange, "StartDegreeTenths", value); }
        }

        private ushort RightEndDegreeTenths
        {
            get { return _imuAngleRangeInputActionType.RightRange.EndDegreeTenths; }
            set { SetProperty(_imuAngleRangeInputActionType.RightRange, "EndDegreeTenths", value); }
        }

        private double _leftLowerAngle;
        public double LeftLowerAngle
        {
            get { return _leftLowerAngle; }
            set
            {
                // set lower if it is too near upper
                if (Math.Abs(value - LeftUpperAngle) < 0.1)
                {
                    value = value - 0.1;
                }

                var checkedValue = Validators.RestrictToValidAngle(value);
                SetProperty(ref _leftLowerAngle, checkedValue);
                // While mirrored, the right setter performs the single model update, so both sides
                // are written at once. The right setter also applies its own 0.1 spacing check
                // against RightUpperAngle.
                if (Mirrored)
                {
                    RightLowerAngle = LeftLowerAngle;
                }
                else
                {
                    UpdateModelValues();
                }
            }
        }

        private double _leftUpperAngle;
        public double LeftUpperAngle
        {
            get { return _leftUpperAngle; }
            set
            {
                // set upper if it is too near lower
                if (Math.Abs(value - LeftLowerAngle) < 0.1)
                {
                    value = value + 0.1;
                }

                var checkedValue = Validators.RestrictToValidAngle(value);
                SetProperty(ref _leftUpperAngle, checkedValue);
                if (Mirrored)
                {
                    RightUpperAngle = LeftUpperAngle;
                }
                else
                {
                    UpdateModelValues();
                }
            }
        }

        private double _rightLowerAngle;
        public double RightLowerAngle
        {
            get { return _rightLowerAngle; }
            set
            {
                // set lower if it is too near upper
                if (Math.Abs(value - RightUpperAngle) < 0.1)
                {
                    value = value - 0.1;
                }

                var checkedValue = Validators.RestrictToValidAngle(value);
                SetProperty(ref _rightLowerAngle, checkedValue);
                // Right-side edits are never forwarded to the left side, even while mirrored.
                UpdateModelValues();
            }
        }

        private double _rightUpperAngle;
        public double RightUpperAngle
        {
            get { return _rightUpperAngle; }
            set
            {
                // set upper if it is too near lower
                if (Math.Abs(value - RightLowerAngle) < 0.1)
                {
                    value = value + 0.1;
                }

                var checkedValue = Validators.RestrictToValidAngle(value);
                SetProperty(ref _rightUpperAngle, checkedValue);
                UpdateModelValues();
            }
        }

        public string UserInputType
        {
            get
            {
                return Axis == AngleAxis.Yaw ? Resources.DisplayStrings.UserInputTypePivot : Resources.DisplayStrings.UserInputTypeTilt;
            }
        }

        public string TiltDirection
        {
            get { return string.Format("{0} / {1}", LowAngleDirection, HighAngleDirection); }
        }

        /// <summary>
        /// Roll and yaw both use left/right wording; only pitch uses forward/back.
        /// </summary>
        public string LowAngleDirection
        {
            get { return Axis == AngleAxis.Pitch ? Resources.DisplayStrings.DirectionForward : Resources.DisplayStrings.DirectionLeft; }
        }

        public string HighAngleDirection
        {
            get { return Axis == AngleAxis.Pitch ? Resources.DisplayStrings.DirectionBack : Resources.DisplayStrings.DirectionRight; }
        }

        public ImuAngleRangeInputAction(ImuAngleRangeInputActionType imuAngleRangeInputActionType)
        {
            _imuAngleRangeInputActionType = imuAngleRangeInputActionType;
            UpdateViewModelValues();
        }

        private void UpdateUiStrings()
        {
            OnPropertyChanged("UserInputType");
            OnPropertyChanged("TiltDirection");
            OnPropertyChanged("LowAngleDirection");
            OnPropertyChanged("HighAngleDirection");
        }

        private string GetInputDisplayString()
        {
            var contextString = Axis == AngleAxis.Yaw ? string.Format("{0} ", Resources.DisplayStrings.UserInputTypePivot) : String.Empty;
            // While mirrored, LeftUpperAngle fills both angle slots of the label.
            return string.Format(Resources.DisplayStrings.IMUAngleRangeInputLabelFormat, contextString, TiltDirection, LeftUpperAngle, Mirrored ? LeftUpperAngle : RightUpperAngle);
        }

        private void UpdateViewModelValues()
        {
            // Left start and end are swapped on load because a larger stored left value means a
            // smaller angle. For example, a stored left end of 1500 gives LeftLowerAngle 180 - 150
            // = 30, and a left start of 900 gives LeftUpperAngle 90.
            var leftStartDegreeTenths = LeftEndDegreeTenths;
            var leftEndDegreeTenths = LeftStartDegreeTenths;
            var rightStartDegreeTenths = RightStartDegreeTenths;
            var rightEndDegreeTenths = RightEndDegreeTenths;
            _leftLowerAngle = Midpoint - (leftStartDegreeTenths / RangeMultiplier);
            _leftUpperAngle = Midpoint - (leftEndDegreeTenths / RangeMultiplier);
            // On the right side, a stored start of 2100 gives RightLowerAngle 210 - 180 = 30.
            _rightLowerAngle = (rightStartDegreeTenths / RangeMultiplier) - Midpoint;
            _rightUpperAngle = (rightEndDegreeTenths / RangeMultiplier) - Midpoint;
        }

        private void UpdateModelValues()
        {
            // This reverses UpdateViewModelValues: a LeftLowerAngle of 30 becomes 1500 and is
            // stored as the left end, and a RightLowerAngle of 30 becomes 2100. Convert.ToUInt16
            // rounds to the nearest integer and throws OverflowException for results below 0 or
            // above 65535, for example a left angle above 180 or a right angle below -180.
            var leftStart = (Midpoint - LeftLowerAngle) * RangeMultiplier;
            var leftEnd = (Midpoint - LeftUpperAngle) * RangeMultiplier;
            var rightStart = (Midpoint + RightLowerAngle) * RangeMultiplier;
            var rightEnd = (Midpoint + RightUpperAngle) * RangeMultiplier;

            LeftEndDegreeTenths = Convert.ToUInt16(leftStart);
            LeftStartDegreeTenths = Convert.ToUInt16(leftEnd);
            RightStartDegreeTenths = Convert.ToUInt16(rightStart);
            RightEndDegreeTenths = Convert.ToUInt16(rightEnd);
        }
    }
}
