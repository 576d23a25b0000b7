/*
 * Presents a force-region toggle configuration as three editable values: a percentage, a
 * hysteresis, and whether the region lies below or above that percentage. The wrapped model's
 * entry bounds, exit bounds and active state are derived from these three values. The constructor
 * reads the model once to fill them, and each later change to any of the three rewrites all of
 * those model fields through UpdateModelValues. Hysteresis is not recovered from the model; it
 * starts at a default constant whenever the object is built.
 */
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    using System;

    public class ForceRegionToggleInputAction : InputAction, IZMouseButtonInputAction, IToggleInputAction
    {
        private readonly ForceRegionToggleInputActionType _forceRegionToggleInputActionType;

        public override InputActionType SpecificInputActionType
        {
            get { return _forceRegionToggleInputActionType; }
        }

        public override string InputActionDisplayString
        {
            get { return String.Format(DisplayStrings.ForceRegionToggleLabelFormat, Percentage); }
        }

        /// <summary>
        /// The press and release labels swap with the region side, matching the ActiveState that
        /// UpdateModelValues writes: Release when below, WhenInput when above.
        /// </summary>
        public override string ActivationDisplayString
        {
            get { return IsRegionBelowUserPercentage ? DisplayStrings.ActiveStateRelease : DisplayStrings.ActiveStatePress; }
        }

        public override string DeactivationDisplayString
        {
            get { return IsRegionBelowUserPercentage ? DisplayStrings.ActiveStatePress : DisplayStrings.ActiveStateRelease; }
        }

        private ActiveStateOption ActiveState
        {
            get { return _forceRegionToggleInputActionType.ActiveState; }
            set { SetProperty(_forceRegionToggleInputActionType, "ActiveState", value); }
        }

        private ushort StartPercentageTenths
        {
            get { return _forceRegionToggleInputActionType.Region.EntryStartPercentageTenths; }
            set { SetProperty(_forceRegionToggleInputActionType.Region, "EntryStartPercentageTenths", value); }
        }

        private ushort EndPercentageTenths
        {
            get { return _forceRegionToggleInputActionType.Region.EntryEndPercentageTenths; }
            set { SetProperty(_forceRegionToggleInputActionType.Region, "EntryEndPercentageTenths", value); }
        }

        private ushort StartExitPercentageTenths
        {
            get { return _forceRegionToggleInputActionType.Region.ExitStartPercentageTenths; }
            set { SetProperty(_forceRegionToggleInputActionType.Region, "ExitStartPercentageTenths", value); }
        }

        private ushort EndExitPercentageTenths
        {
            get { return _forceRegionToggleInputActionType.Region.ExitEndPercentageTenths; }
            set { SetProperty(_forceRegionToggleInputActionType.Region, "ExitEndPercentageTenths", value); }
        }

        private bool _isRegionBelowUserPercentage;
        /// <summary>
        /// Changing the side, the percentage or the hysteresis recomputes all four region bounds
        /// and the active state, so bounds laid out for the previous side are overwritten.
        /// </summary>
        public bool IsRegionBelowUserPercentage
        {
            get { return _isRegionBelowUserPercentage; }
            set
            {
                SetProperty(ref _isRegionBelowUserPercentage, value);
                UpdateModelValues();
            }
        }

        private ushort _percentage;
        public ushort Percentage
        {
            get { return _percentage; }
            set
            {
                SetProperty(ref _percentage, value);
                UpdateModelValues();
            }
        }

        private ushort _hysteresis;
        public ushort Hysteresis
        {
            get { return _hysteresis; }
            set
            {
                SetProperty(ref _hysteresis, value);
                UpdateModelValues();
            }
        }

        public ForceRegionToggleInputAction(ForceRegionToggleInputActionType forceRegionToggleInputActionType)
        {
            _forceRegionToggleInputActionType = forceRegionToggleInputActionType;
            UpdateViewModelValues();
        }

        public ZMouseButton SelectedMouseButton
        {
            get { return _forceRegionToggleInputActionType.Button; }
            set { SetProperty(_forceRegionToggleInputActionType, "Button", value); }
        }

        private void UpdateViewModelValues()
        {
            // Backing fields are assigned directly so that construction does not write back to the
            // model. A region whose entry end is not the range maximum counts as lying below the
            // percentage. This line must run first because the next line reads the side.
            _isRegionBelowUserPercentage = !(EndPercentageTenths == UiConstants.ConfigPercentageRangeMax);
            // Integer division truncates, so an entry bound of 455 tenths gives a Percentage of
            // 45.
            _percentage = Convert.ToUInt16((IsRegionBelowUserPercentage ? EndPercentageTenths : StartPercentageTenths) / 10);
            _hysteresis = UiConstants.ForceClickDefaultHysteresis;
        }

        private void UpdateModelValues()
        {
            // Above: the entry region runs from Percentage up to the maximum, and the exit start
            // sits Hysteresis lower but not under the deactivation minimum. For example,
            // Percentage 50 with Hysteresis 5 gives entry 500..max and, if the minimum allows,
            // exit 450..max.
            if (!IsRegionBelowUserPercentage)
            {
                ActiveState = ActiveStateOption.WhenInput;
                StartPercentageTenths = Convert.ToUInt16(Percentage * 10);
                EndPercentageTenths = UiConstants.ConfigPercentageRangeMax;
                StartExitPercentageTenths = Convert.ToUInt16(Math.Max(Percentage - Hysteresis, UiConstants.ForceClickDeactivationMinimum) * 10);
                EndExitPercentageTenths = UiConstants.ConfigPercentageRangeMax;
            }
            else
            {
                // Below: the entry region runs from 0 up to Percentage, the exit end sits
                // Hysteresis higher but not over the deactivation maximum, and the action fires on
                // release. For example, Percentage 30 with Hysteresis 5 gives entry 0..300 and, if
                // the maximum allows, exit 0..350.
                ActiveState = ActiveStateOption.Release;
                StartPercentageTenths = 0;
                EndPercentageTenths = Convert.ToUInt16(Percentage * 10);
                StartExitPercentageTenths = 0;
                EndExitPercentageTenths = Convert.ToUInt16(Math.Min(Percentage + Hysteresis, UiConstants.ForceClickDeactivationMaximum) * 10);
            }
        }
    }
}
