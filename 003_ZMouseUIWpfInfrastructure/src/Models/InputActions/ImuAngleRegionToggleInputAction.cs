/*
 * Presents a single-axis angle region toggle as four editable values: a direction (AngleType), an
 * angle, a sensitivity, and whether the region lies below or above that angle. From these it
 * derives the wrapped model's axis and its entry and exit bounds. The constructor infers all four
 * values from the stored bounds, and afterwards each of their setters rewrites all four bounds
 * through UpdateModelValues. SetAngleRegionValues supplies the midpoint, scale and sign for a
 * direction, and the sign decides whether the region is laid out in the low or the high half of
 * the configured range. The display label recomputes the angle from the stored bounds rather than
 * reading the editable value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class ImuAngleRegionToggleInputAction : AngleInputAction, IUserInputTypeInputAction, IToggleInputAction
    {
        private readonly ImuAngleRegionToggleInputActionType _imuAngleRegionToggleInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _imuAngleRegionToggleInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return GetInputDisplayString(); }
        }

        public override string ActivationDisplayString
        {
            get { return String.Empty; }
        }

        public override string DeactivationDisplayString
        {
            get { return Resources.DisplayStrings.TiltReturnLabel; }
        }

        private List<KeyValuePair<string, ImuAngleType>> _angleTypeItemsSource;
        public List<KeyValuePair<string,ImuAngleType>> AngleTypeItemsSource
        {
            get { return _angleTypeItemsSource; }
            set { SetProperty(ref _angleTypeItemsSource, value); }
        }

        public override AngleAxis Axis
        {
            get { return _imuAngleRegionToggleInputActionType.Axis; }
            set { SetProperty(_imuAngleRegionToggleInputActionType, "Axis", value); }
        }

        public UiConstants.UserInputType InputActionUserInputType
        {
            get
            {
                return Axis == AngleAxis.Yaw ? UiConstants.UserInputType.Pivot : UiConstants.UserInputType.Tilt;
            }
        }

        private ActiveStateOption ActiveState
        {
            get { return _imuAngleRegionToggleInputActionType.ActiveState; }
            set { SetProperty(_imuAngleRegionToggleInputActionType, "ActiveState", value); }
        }

        private ushort StartDegreeTenths
        {
            get { return _imuAngleRegionToggleInputActionType.Region.EntryStartDegreeTenths; }
            set { SetProperty(_imuAngleRegionToggleInputActionType.Region, "EntryStartDegreeTenths", value); }
        }

        private ushort EndDegreeTenths
        {
            get { return _imuAngleRegionToggleInputActionType.Region.EntryEndDegreeTenths; }
            set { SetProperty(_imuAngleRegionToggleInputActionType.Region, "EntryEndDegreeTenths", value); }
        }

        private ushort StartExitDegreeTenths
        {
            get { return _imuAngleRegionToggleInputActionType.Region.ExitStartDegreeTenths; }
            set { SetProperty(_imuAngleRegionToggleInputActionType.Region, "ExitStartDegreeTenths", value); }
        }

        private ushort EndExitDegreeTenths
        {
            get { return _imuAngleRegionToggleInputActionType.Region.ExitEndDegreeTenths; }
            set { SetProperty(_imuAngleRegionToggleInputActionType.Region, "ExitEndDegreeTenths", value); }
        }

        /// <summary>
        /// Chooses the bound layout in UpdateModelValues and which bounds UpdateViewModelValues and
        /// GetInputDisplayString read. Its three directions are exactly the ones given sign -1 in
        /// SetAngleRegionValues.
        /// </summary>
        protected bool IsLowHalfOfConfigRange
        {
            get
            {
                return AngleType == ImuAngleType.LeftTilt || AngleType == ImuAngleType.AnticlockwisePivot ||
                       AngleType == ImuAngleType.ForwardPitch;
            }
        }

        private bool _isRegionBelowUserAngle;
        public bool IsRegionBelowUserAngle
        {
            get { return _isRegionBelowUserAngle; }
            set
            {
                SetProperty(ref _isRegionBelowUserAngle, value);
                UpdateModelValues();
            }
        }

        private double _angle;
        public double Angle
        {
            get { return _angle; }
            set
            {
                // Angle is clamped to 1..180 and resets Sensitivity to a tenth of it, so 45 gives
                // 4.5, raised to the sensitivity minimum if that is higher. _angle is set first so
                // that the model rewrite triggered by the Sensitivity setter already uses the new
                // angle. The model is then written a second time.
                var checkedValue = CheckIsValidAngle(value);
                SetProperty(ref _angle, checkedValue);
                Sensitivity = Angle/10;
                UpdateModelValues();
            }
        }

        private double _sensitivity;
        public double Sensitivity
        {
            get { return _sensitivity; }
            set
            {
                // Sensitivity is the gap in degrees between the entry bound and the exit bound. It
                // is floored at TiltAngleSensitivityMinimum but has no upper limit here.
                var checkedValue = Math.Max(value, UiConstants.TiltAngleSensitivityMinimum);
                SetProperty(ref _sensitivity, checkedValue);
                UpdateModelValues();
            }
        }

        private ImuAngleType _angleType;
        public ImuAngleType AngleType
        {
            get { return _angleType; }
            set
            {
                // Changing the direction updates the model axis and the choice list before the
                // bounds are rewritten, because UpdateModelValues reads the sign and the half from
                // AngleType. IsRegionBelowUserAngle is announced because how it lays out the
                // bounds depends on the half.
                SetProperty(ref _angleType, value);
                UpdateAxisAndDirectionItemsSource(_angleType);
                OnPropertyChanged("IsRegionBelowUserAngle");
                UpdateModelValues();
            }
        }

        public ImuAngleRegionToggleInputAction(ImuAngleRegionToggleInputActionType imuAngleRegionToggleInputActionType)
        {
            _imuAngleRegionToggleInputActionType = imuAngleRegionToggleInputActionType;
            UpdateViewModelValues();
        }

        /// <summary>
        /// Clamps to 1..180 degrees, so 0 becomes 1 and 200 becomes 180.
        /// </summary>
        protected static double CheckIsValidAngle(double angle)
        {
            angle = Math.Max(1, angle);
            return Math.Min(180, angle);
        }

        /// <summary>
        /// Writes the matching axis to the model for each of the six directions and throws for any
        /// other value.
        /// </summary>
        private void UpdateAxisAndDirectionItemsSource(ImuAngleType angleType)
        {
            switch (angleType)
            {
                case ImuAngleType.LeftTilt:
                    Axis = AngleAxis.Roll;
                    break;
                case ImuAngleType.RightTilt:
                    Axis = AngleAxis.Roll;
                    break;
                case ImuAngleType.ClockwisePivot:
                    Axis = AngleAxis.Yaw;
                    break;
                case ImuAngleType.AnticlockwisePivot:
                    Axis = AngleAxis.Yaw;
                    break;
                case ImuAngleType.ForwardPitch:
                    Axis = AngleAxis.Pitch;
                    break;
                case ImuAngleType.BackwardPitch:
                    Axis = AngleAxis.Pitch;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("angleType", angleType, null);
            }

            // The tilt list is used when it contains the direction, otherwise the pivot list.
            // GetInputDisplayString expects the chosen list to hold the direction exactly once,
            // because Single throws otherwise.
            AngleTypeItemsSource = DisplayStringCollections.ImuAngleRegionTiltTypes.Any(i => i.Value == angleType)
                               ? DisplayStringCollections.ImuAngleRegionTiltTypes
                               : DisplayStringCollections.ImuAngleRegionPivotTypes;
        }

        private string GetInputDisplayString()
        {
            double midpoint, rangeMultiplier, signMultiplier;
            SetAngleRegionValues(AngleType, out midpoint, out rangeMultiplier, out signMultiplier);
            double lowAngle, highAngle;
            // The bound that holds the user angle is End in the low half and Start in the high
            // half when the region is above, and the other bound when it is below. The label
            // therefore shows the stored user angle converted back and rounded to 0.1. The zero
            // given to lowAngle in the below case is never shown, because that case displays
            // highAngle.
            if (IsLowHalfOfConfigRange)
            {
                lowAngle = IsRegionBelowUserAngle ? 0 : Math.Round(((EndDegreeTenths/rangeMultiplier) - midpoint) * signMultiplier, 1);
                highAngle = Math.Round(((StartDegreeTenths / rangeMultiplier) - midpoint) * signMultiplier, 1);
            }
            else
            {
                lowAngle = IsRegionBelowUserAngle ? 0 : Math.Round(((StartDegreeTenths / rangeMultiplier) - midpoint) * signMultiplier, 1);
                highAngle = Math.Round(((EndDegreeTenths / rangeMultiplier) - midpoint) * signMultiplier, 1);
            }
            var dataItem = AngleTypeItemsSource.Single(a => a.Value == AngleType);
            var inputType = Axis == AngleAxis.Yaw ? Resources.DisplayStrings.UserInputTypePivot : Resources.DisplayStrings.UserInputTypeTilt;
            var angle = IsRegionBelowUserAngle ? highAngle : lowAngle;
            return string.Format("{0} {1} {2}°", inputType, dataItem.Key, angle);
        }

        private void UpdateViewModelValues()
        {
            // The direction is inferred from the axis and the entry bounds. It is the low-half
            // direction when the entry end is below the config midpoint, or when the entry end
            // reaches the maximum while the entry start is below the midpoint; otherwise it is the
            // high-half direction.
            switch (Axis)
            {
                case AngleAxis.Roll:
                    _angleType = EndDegreeTenths < UiConstants.ConfigAngleRangeMidpoint || (EndDegreeTenths == UiConstants.ConfigAngleRangeMax && StartDegreeTenths < UiConstants.ConfigAngleRangeMidpoint) ? ImuAngleType.LeftTilt : ImuAngleType.RightTilt;
                    break;
                case AngleAxis.Yaw:
                    _angleType = EndDegreeTenths < UiConstants.ConfigAngleRangeMidpoint || (EndDegreeTenths == UiConstants.ConfigAngleRangeMax && StartDegreeTenths < UiConstants.ConfigAngleRangeMidpoint) ? ImuAngleType.AnticlockwisePivot : ImuAngleType.ClockwisePivot;
                    break;
                case AngleAxis.Pitch:
                    _angleType = EndDegreeTenths < UiConstants.ConfigAngleRangeMidpoint || (EndDegreeTenths == UiConstants.ConfigAngleRangeMax && StartDegreeTenths < UiConstants.ConfigAngleRangeMidpoint) ? ImuAngleType.ForwardPitch : ImuAngleType.BackwardPitch;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Writes the axis back through the Axis setter and selects AngleTypeItemsSource, which
            // the label lookup in GetInputDisplayString needs.
            UpdateAxisAndDirectionItemsSource(_angleType);
            double midpoint, rangeMultiplier, signMultiplier;
            SetAngleRegionValues(_angleType, out midpoint, out rangeMultiplier, out signMultiplier);
            double degreeTenths;
            if (IsLowHalfOfConfigRange)
            {
                // The side is inferred from which end touches a limit. In the low half, a region
                // ending at the maximum is below the user angle; in the high half, a region
                // starting at 0 is. The other end then holds the user angle.
                _isRegionBelowUserAngle = EndDegreeTenths == UiConstants.ConfigAngleRangeMax;
                degreeTenths = !IsRegionBelowUserAngle ? EndDegreeTenths : StartDegreeTenths;
            }
            else
            {
                _isRegionBelowUserAngle = StartDegreeTenths == 0;
                degreeTenths = !IsRegionBelowUserAngle ? StartDegreeTenths : EndDegreeTenths;

            }
            // This reverses degreesBase in UpdateModelValues. Because the sign is ±1, ((midpoint +
            // sign·Angle)·m − midpoint·m)·sign / m gives back Angle.
            _angle = ((degreeTenths - (midpoint * rangeMultiplier)) * signMultiplier) / rangeMultiplier;
            // Sensitivity is read from whichever exit bound UpdateModelValues moved away from its
            // entry bound: the start side for low-half-below and high-half-above, and the end side
            // otherwise. The gap is divided back into degrees and floored at the minimum.
            _sensitivity = Math.Max(UiConstants.TiltAngleSensitivityMinimum,(IsLowHalfOfConfigRange && IsRegionBelowUserAngle ||
                               !IsLowHalfOfConfigRange && !IsRegionBelowUserAngle
                                ? StartDegreeTenths - StartExitDegreeTenths
                                : EndExitDegreeTenths - EndDegreeTenths) / rangeMultiplier);
        }

        private void UpdateModelValues()
        {
            double midpoint, rangeMultiplier, signMultiplier;
            SetAngleRegionValues(AngleType, out midpoint, out rangeMultiplier, out signMultiplier);
            // degreesBase is the user angle in stored units, on the direction's side of the
            // midpoint. For example, a low-half direction (sign -1) with Angle 30 gives (midpoint
            // - 30) × multiplier. Convert.ToUInt16 below rounds to the nearest integer and throws
            // OverflowException outside 0..65535.
            var degreesBase = (midpoint + (signMultiplier * Angle)) * rangeMultiplier;
            var scaledSensitivity = Sensitivity * rangeMultiplier;

            if (IsLowHalfOfConfigRange)
            {
                // Low half, below: the region runs from degreesBase up to the maximum, and the
                // exit start is lowered by the sensitivity but not below 0.
                if (IsRegionBelowUserAngle)
                {
                    StartDegreeTenths = Convert.ToUInt16(degreesBase);
                    EndDegreeTenths = UiConstants.ConfigAngleRangeMax;
                    StartExitDegreeTenths = Convert.ToUInt16(Math.Max(degreesBase - scaledSensitivity, 0));
                    EndExitDegreeTenths = UiConstants.ConfigAngleRangeMax;
                }
                else
                {
                    // Low half, above: the region runs from 0 to degreesBase, and the exit end is
                    // raised by the sensitivity but capped at the config midpoint.
                    StartDegreeTenths = 0;
                    EndDegreeTenths = Convert.ToUInt16(degreesBase);
                    StartExitDegreeTenths = 0;
                    EndExitDegreeTenths = Convert.ToUInt16(Math.Min(degreesBase + scaledSensitivity, UiConstants.ConfigAngleRangeMidpoint));
                }
            }
            else
            {
                if (IsRegionBelowUserAngle)
                {
                    // High half, below: the region runs from 0 to degreesBase, and the exit end is
                    // raised by the sensitivity up to the maximum.
                    StartDegreeTenths = 0;
                    EndDegreeTenths = Convert.ToUInt16(degreesBase);
                    StartExitDegreeTenths = 0;
                    EndExitDegreeTenths = Convert.ToUInt16(Math.Min(degreesBase + scaledSensitivity, UiConstants.ConfigAngleRangeMax));
                }
                else
                {
                    // High half, above: the region runs from degreesBase to the maximum, and the
                    // exit start is lowered by the sensitivity but not below the config midpoint.
                    StartDegreeTenths = Convert.ToUInt16(degreesBase);
                    EndDegreeTenths = UiConstants.ConfigAngleRangeMax;
                    StartExitDegreeTenths = Convert.ToUInt16(Math.Max(degreesBase - scaledSensitivity, UiConstants.ConfigAngleRangeMidpoint));
                    EndExitDegreeTenths = UiConstants.ConfigAngleRangeMax;
                }
            }
        }

        protected void SetAngleRegionValues(ImuAngleType angleType, out double midpoint, out double rangeMultiplier, out double signMultiplier)
        {
            // Every direction shares the tilt midpoint and multiplier; only the sign differs. It
            // is -1 for left tilt, forward pitch and anticlockwise pivot, and +1 for the other
            // three.
            switch (angleType)
            {
                case ImuAngleType.LeftTilt:
                    midpoint = UiConstants.TiltMidpoint;
                    rangeMultiplier = UiConstants.TiltRangeMultiplier;
                    signMultiplier = -1;
                    break;
                case ImuAngleType.RightTilt:
                    midpoint = UiConstants.TiltMidpoint;
                    rangeMultiplier = UiConstants.TiltRangeMultiplier;
                    signMultiplier = 1;
                    break;
                case ImuAngleType.ForwardPitch:
                    midpoint = UiConstants.TiltMidpoint;
                    rangeMultiplier = UiConstants.TiltRangeMultiplier;
                    signMultiplier = -1;
                    break;
                case ImuAngleType.BackwardPitch:
                    midpoint = UiConstants.TiltMidpoint;
                    rangeMultiplier = UiConstants.TiltRangeMultiplier;
                    signMultiplier = 1;
                    break;
                case ImuAngleType.ClockwisePivot:
                    midpoint = UiConstants.TiltMidpoint;
                    rangeMultiplier = UiConstants.TiltRangeMultiplier;
                    signMultiplier = 1;
                    break;
                case ImuAngleType.AnticlockwisePivot:
                    midpoint = UiConstants.TiltMidpoint;
                    rangeMultiplier = UiConstants.TiltRangeMultiplier;
                    signMultiplier = -1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
