/*
 * Presents an IMU angle input as one editable action that can switch between a region-toggle form
 * and an analog range form. Both forms are held at once, and the AngleType setter decides which
 * one is selected: the three analog types pick the range form with a matching axis, and any other
 * type picks the region form. SelectedInputAction then supplies the specific type, display string
 * and axis, while activation and deactivation text come from the region form only when it is
 * selected. The constructor runs the AngleType setter once so SelectedInputAction is set before
 * any of those members are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class ImuAngleInputAction : AngleInputAction, IUserInputTypeInputAction, IToggleInputAction
    {
        /// <summary>
        /// Both forms stay alive while the user switches, so a region setting is kept even while
        /// the range form is selected, and the reverse.
        /// </summary>
        public ImuAngleRegionToggleInputAction ImuAngleRegionToggleInputAction { get; set; }
        public ImuAngleRangeInputAction ImuAngleRangeInputAction { get; set; }

        private bool _isRegionSelected;

        /// <summary>
        /// The form currently in effect; it is always one of the two properties above once the
        /// constructor has finished.
        /// </summary>
        private AngleInputAction _selectedInputAction;

        public List<KeyValuePair<string, ImuAngleType>> AngleTypeItemsSource
        {
            get
            {
                // Returns the tilt list when the current AngleType appears in it, and the pivot
                // list otherwise.
                if (!DisplayStringCollections.ImuAngleRegionTiltTypes.Any(i => i.Value == this.AngleType))
                    return DisplayStringCollections.ImuAngleRegionPivotTypes;
                else
                    return DisplayStringCollections.ImuAngleRegionTiltTypes;
            }
        }

        public ImuAngleType AngleType
        {
            get
            {
                // In region mode the region form's own angle type is returned unchanged; otherwise
                // the range form's axis is mapped to its analog angle type.
                if (this.IsRegionSelected)
                    return this.ImuAngleRegionToggleInputAction.AngleType;
                else
                    switch (this.ImuAngleRangeInputAction.Axis)
                    {
                        case AngleAxis.Roll:
                            return ImuAngleType.AnalogRoll;
                        case AngleAxis.Pitch:
                            return ImuAngleType.AnalogPitch;
                        case AngleAxis.Yaw:
                        // Any axis other than Roll or Pitch reports AnalogYaw.
                        default:
                            return ImuAngleType.AnalogYaw;
                    }
            }
            set
            {
                // Only the three analog values count as range mode; every other angle type,
                // including ones added later to the enum, selects region mode.
                this.IsRegionSelected = value != ImuAngleType.AnalogRoll && value != ImuAngleType.AnalogPitch && value != ImuAngleType.AnalogYaw;
                
                if (this.IsRegionSelected)
                {
                    this.ImuAngleRegionToggleInputAction.AngleType = value;
                    this.SelectedInputAction = this.ImuAngleRegionToggleInputAction;
                }
                else
                {
                    // For example, AnalogPitch sets the range axis to Pitch, and AnalogRoll sets
                    // it to Roll; any other analog value falls through to Yaw.
                    this.ImuAngleRangeInputAction.Axis =
                        value == ImuAngleType.AnalogRoll ? AngleAxis.Roll :
                            value == ImuAngleType.AnalogPitch ? AngleAxis.Pitch :
                                AngleAxis.Yaw;
                    this.SelectedInputAction = this.ImuAngleRangeInputAction;
                }

                // Raised by hand because the items source is computed from AngleType and has no
                // setter of its own to notify.
                this.OnPropertyChanged(nameof(this.AngleTypeItemsSource));
            }
        }

        public bool IsRegionSelected
        {
            get { return this._isRegionSelected; }
            set { this.SetProperty(ref this._isRegionSelected, value); }
        }
        
        public AngleInputAction SelectedInputAction
        {
            get { return this._selectedInputAction; }
            set { this.SetProperty(ref this._selectedInputAction, value); }
        }

        public override InputActionType SpecificInputActionType
        {
            // Forwards to whichever form is selected, so the reported type switches between region
            // toggle and range as AngleType changes.
            get { return this.SelectedInputAction.SpecificInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return this.SelectedInputAction.InputActionDisplayString; }
        }

        public override string ActivationDisplayString
        {
            get
            {
                // The range form has no activation text, so range mode shows an empty string.
                if(this.IsRegionSelected == false)
                    return string.Empty;

                return this.ImuAngleRegionToggleInputAction.ActivationDisplayString;
            }
        }

        public override AngleAxis Axis
        {
            // Reads and writes the selected form's axis, so in region mode this changes the region
            // form rather than the range form.
            get { return this.SelectedInputAction.Axis; }
            set { this.SelectedInputAction.Axis = value; }
        }

        /// <summary>
        /// Accepts an existing region-toggle or range action, keeps it, and builds a fresh default
        /// for the other form; any other type throws ArgumentException.
        /// </summary>
        public ImuAngleInputAction(InputAction imuAngleInputAction)
        {
            if(imuAngleInputAction.SpecificInputActionType.Id == InputActionTypeId.ImuAngleRegionToggle)
            {
                this.ImuAngleRegionToggleInputAction = (ImuAngleRegionToggleInputAction)imuAngleInputAction;
                this.ImuAngleRangeInputAction = new ImuAngleRangeInputAction((ImuAngleRangeInputActionType) InputActionType.Create(InputActionTypeId.ImuAngleRange));
                // Passing the action's own angle type through the setter fills in IsRegionSelected
                // and SelectedInputAction for the first time.
                this.AngleType = this.ImuAngleRegionToggleInputAction.AngleType;
            }
            else if (imuAngleInputAction.SpecificInputActionType.Id == InputActionTypeId.ImuAngleRange)
            {
                this.ImuAngleRegionToggleInputAction = new ImuAngleRegionToggleInputAction((ImuAngleRegionToggleInputActionType)InputActionType.Create(InputActionTypeId.ImuAngleRegionToggle));
                this.ImuAngleRangeInputAction = (ImuAngleRangeInputAction)imuAngleInputAction;
                // Maps the range axis back to its analog type, so the setter selects the range
                // form; for example, a Roll axis gives AnalogRoll.
                this.AngleType = this.ImuAngleRangeInputAction.Axis == AngleAxis.Roll ? ImuAngleType.AnalogRoll :
                    this.ImuAngleRangeInputAction.Axis == AngleAxis.Pitch ? ImuAngleType.AnalogPitch :
                        ImuAngleType.AnalogYaw;
            }
            else
                throw new ArgumentException(
                    "The Input Action argument can only be a imu toggle region or a imu range input action.");
        }

        public override string DeactivationDisplayString
        {
            get
            {
                if (this.IsRegionSelected == false)
                    return string.Empty;

                return this.ImuAngleRegionToggleInputAction.DeactivationDisplayString;
            }
        }

        public UiConstants.UserInputType InputActionUserInputType
        {
            get
            {
                // AnalogYaw counts as a pivot along with the two pivot region types; AnalogRoll,
                // AnalogPitch and every other region type count as tilt.
                return (this.AngleType == ImuAngleType.AnticlockwisePivot 
                    || this.AngleType == ImuAngleType.ClockwisePivot 
                    || this.AngleType == ImuAngleType.AnalogYaw) 
                    ? UiConstants.UserInputType.Pivot 
                    : UiConstants.UserInputType.Tilt;
            }
        }
    }
}
