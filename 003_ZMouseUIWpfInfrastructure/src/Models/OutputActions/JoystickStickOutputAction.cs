/*
 * Presents a joystick stick output item as four slider percentages, two for the left range and two
 * for the right range. The item stores each range as start and end values in tenths, and the four
 * percentages are cached in fields. UpdateViewModelValues fills those fields from the item in the
 * constructor and again whenever Mirrored changes. Each percentage setter clamps its value, stores
 * it, then calls UpdateModelValues, which recomputes all four item values from the cached fields
 * and writes them back. Changing Axis only re-raises change notices for the two direction labels.
 */
using System;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class JoystickStickOutputAction : OutputAction
    {
        /// <summary>
        /// Used with RangeMultiplier to map UI percentages to item tenths: item value = (100 minus
        /// the percentage) times 5 on the left side, and (100 plus the percentage) times 5 on the
        /// right side.
        /// </summary>
        private const double PercentageMax = 100.0;
        private const double RangeMultiplier = 5.0;
        public readonly JoystickStickOutputActionItem JoystickStickOutputActionItem;


        /// <summary>
        /// Cached UI values. They change only through the four public setters and
        /// UpdateViewModelValues, so changes made to the item by other code do not reach them.
        /// </summary>
        private double _leftLowerPercentage;
        private double _leftUpperPercentage;
        private double _rightLowerPercentage;
        private double _rightUpperPercentage;

        public override OutputActionItem SpecificOutputActionItem => JoystickStickOutputActionItem;

        public override string OutputDisplayString => GetOutputDisplayString();


        public JoystickStickAxis Axis
        {
            get { return JoystickStickOutputActionItem.Axis; }
            set
            {
                SetProperty(JoystickStickOutputActionItem, () => JoystickStickOutputActionItem.Axis, value);
                UpdateUiStrings();
            }
        }
        public bool Mirrored
        {
            get { return JoystickStickOutputActionItem.Mirrored; }
            set
            {
                SetProperty(JoystickStickOutputActionItem, () => JoystickStickOutputActionItem.Mirrored, value);
                //There is different clamping that occurs for Mouse Point Mirroring, so this is to update those values.
                UpdateViewModelValues();
                OnPropertyChanged(nameof(RightLowerPercentage));
                OnPropertyChanged(nameof(RightUpperPercentage));
            }
        }





        #region Range Properties

        /// <summary>
        /// These private properties write into the item's LeftRange and RightRange objects rather
        /// than into this class, so the item carries the result of UpdateModelValues.
        /// </summary>
        private UInt16 LeftStartPercentageTenths
        {
            get { return JoystickStickOutputActionItem.LeftRange.StartPercentageTenths; }
            set
            {
                SetProperty(JoystickStickOutputActionItem.LeftRange, () => JoystickStickOutputActionItem.LeftRange.StartPercentageTenths, value);
            }
        }
        private UInt16 LeftEndPercentageTenths
        {
            get { return JoystickStickOutputActionItem.LeftRange.EndPercentageTenths; }
            set
            {
                SetProperty(JoystickStickOutputActionItem.LeftRange, () => JoystickStickOutputActionItem.LeftRange.EndPercentageTenths, value);
            }
        }
        private UInt16 RightStartPercentageTenths
        {
            get { return JoystickStickOutputActionItem.RightRange.StartPercentageTenths; }
            set
            {
                SetProperty(JoystickStickOutputActionItem.RightRange, () => JoystickStickOutputActionItem.RightRange.StartPercentageTenths, value);
            }
        }
        private UInt16 RightEndPercentageTenths
        {
            get { return JoystickStickOutputActionItem.RightRange.EndPercentageTenths; }
            set
            {
                SetProperty(JoystickStickOutputActionItem.RightRange, () => JoystickStickOutputActionItem.RightRange.EndPercentageTenths, value);
            }
        }
        #endregion
        #region ViewModel Values.
        // These values provide the percentages that were selected or should be displayed in the UI.

        public double LeftLowerPercentage
        {
            get { return _leftLowerPercentage; }
            set
            {
                // The field must be set before UpdateModelValues runs, because that method reads
                // all four percentages through their getters and needs the new value already
                // stored.
                var percentage = Validators.RestrictToValidPercentage(value);
                SetProperty(ref _leftLowerPercentage, percentage);
                UpdateModelValues();
            }
        }
        public double LeftUpperPercentage
        {
            get { return _leftUpperPercentage; }
            set
            {
                var percentage = Validators.RestrictToValidPercentage(value);
                SetProperty(ref _leftUpperPercentage, percentage);
                UpdateModelValues();
            }
        }
        public double RightLowerPercentage
        {
            get { return _rightLowerPercentage; }
            set
            {
                var percentage = Validators.RestrictToValidPercentage(value);
                SetProperty(ref _rightLowerPercentage, percentage);
                UpdateModelValues();
            }
        }
        public double RightUpperPercentage
        {
            get { return _rightUpperPercentage; }
            set
            {
                var percentage = Validators.RestrictToValidPercentage(value);
                SetProperty(ref _rightUpperPercentage, percentage);
                UpdateModelValues();
            }
        }

        #endregion
         




        #region UI Values

        /// <summary>
        /// On the X axis the low and high ends are labelled left and right; every other axis uses
        /// forward and back.
        /// </summary>
        public string LowPercentageDirection => Axis == JoystickStickAxis.X ? DisplayStrings.DirectionLeft : DisplayStrings.DirectionForward;
        public string HighPercentageDirection => Axis == JoystickStickAxis.X ? DisplayStrings.DirectionRight : DisplayStrings.DirectionBack;



        #endregion




        public JoystickStickOutputAction(JoystickStickOutputActionItem joystickStickOutputActionItem)
        {
            JoystickStickOutputActionItem = joystickStickOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.JoystickStick;
            // Fills the cached percentages from the item so the sliders open at the stored ranges.
            // The fields are written directly, so no change notices are raised here.
            UpdateViewModelValues();
        }

        private void UpdateUiStrings()
        {
            OnPropertyChanged(nameof(LowPercentageDirection));
            OnPropertyChanged(nameof(HighPercentageDirection));
        }

        private string GetOutputDisplayString()
        {
            // A fixed literal that does not depend on Axis or on the ranges.
            return "Joystick Output";
        }

        private void UpdateViewModelValues()
        {
            var leftEnd = LeftEndPercentageTenths;
            var leftStart = LeftStartPercentageTenths;
            var rightStart = RightStartPercentageTenths;
            var rightEnd = RightEndPercentageTenths;

            //Start and End are defined here relative to output thresholds, NOT joystick positions.  So the lower threshold value goes with the higher joystick position and the upper threshold value corresponds to the lower joystick position.
            //The slider could have reversed start and end positions while showing the correct positions.  We have clamping that seperates the positions, but that results in the sliders showing the wrong values.
            //I've simplfied things so that we have 100 - 0 for our left values, and 0 - 100 for our right values. 
            _leftLowerPercentage = (PercentageMax - leftEnd/RangeMultiplier);
            // Worked example: leftEnd 250 gives a lower left value of 100 - 50 = 50, and leftStart
            // 0 gives an upper left value of 100. On the right, rightStart 500 gives 0 and
            // rightEnd 1000 gives 100. Dividing the UInt16 tenths by the double constant keeps the
            // fraction, so leftEnd 251 gives 49.8.
            _leftUpperPercentage = PercentageMax - leftStart / RangeMultiplier;
            _rightLowerPercentage = rightStart / RangeMultiplier - PercentageMax;
            _rightUpperPercentage = rightEnd / RangeMultiplier - PercentageMax;

        }
        private void UpdateModelValues()
        {
            // Inverse of UpdateViewModelValues. A lower left value of 50 gives (100 - 50) * 5 =
            // 250, and an upper right value of 100 gives (100 + 100) * 5 = 1000. A round trip
            // therefore returns the same tenths.
            var leftEnd = (PercentageMax - LeftLowerPercentage) * RangeMultiplier;
            var leftStart = (PercentageMax - LeftUpperPercentage) * RangeMultiplier;
            var rightStart = (PercentageMax + RightLowerPercentage) * RangeMultiplier;
            var rightEnd = (PercentageMax + RightUpperPercentage) * RangeMultiplier;
            //Just apply everything.
            LeftEndPercentageTenths = Convert.ToUInt16(leftEnd);
            // Convert.ToUInt16 rounds to the nearest integer. It throws OverflowException if a
            // result falls below 0 or above 65535, which a left percentage above 100 or a right
            // percentage below -100 would cause.
            LeftStartPercentageTenths = Convert.ToUInt16(leftStart);
            RightStartPercentageTenths = Convert.ToUInt16(rightStart);
            RightEndPercentageTenths = Convert.ToUInt16(rightEnd);

        }

    }
}
