/*
 * Merges a force-region toggle and a force-range action into one editable force-click action. The
 * constructor always builds both sub-actions: the one given, and a freshly created default of the
 * other kind. IsForceRegionSelected then decides which sub-action answers the type, display and
 * button queries. Setting IsRegionBelowUserPercentage is the switch between them: a value picks
 * the region form and null picks the range form. The button is written to both sub-actions, so it
 * survives a switch.
 */
using System;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public class ForceClickInputAction : InputAction, IZMouseButtonInputAction, IUserInputTypeInputAction, IToggleInputAction
    {
        /// <summary>
        /// Both sub-actions stay alive at the same time. Switching modes only changes which one is
        /// read, so edits made to the hidden one are kept.
        /// </summary>
        public ForceRegionToggleInputAction ForceRegionToggleInputAction { get; set; }
        public ForceRangeInputAction ForceRangeInputAction { get; set; }
        private bool _isForceRegionSelected;
        /// <summary>
        /// This has three states. Null means the range form is in use. True or false holds the
        /// region's below/above choice.
        /// </summary>
        private bool? _isRegionBelowUserPercentage;

        /// <summary>
        /// Anything saving this action gets the config object of whichever sub-action is currently
        /// selected.
        /// </summary>
        public override InputActionType SpecificInputActionType
        {
            get
            {
                if (!IsForceRegionSelected)
                {
                    return ForceRangeInputAction.SpecificInputActionType;
                }

                return ForceRegionToggleInputAction.SpecificInputActionType;
            }
        }

        public override string InputActionDisplayString
        {
            get
            {
                if (!IsForceRegionSelected)
                {
                    return ForceRangeInputAction.InputActionDisplayString;
                }

                return ForceRegionToggleInputAction.InputActionDisplayString;
            }
        }

        /// <summary>
        /// A range action has no activation text, so an empty string is returned when the range
        /// form is selected.
        /// </summary>
        public override string ActivationDisplayString
        {
            get
            {
                if (!IsForceRegionSelected)
                {
                    return string.Empty;
                }
                return ForceRegionToggleInputAction.ActivationDisplayString;
            }
        }

        public bool IsForceRegionSelected
        {
            get { return _isForceRegionSelected; }
            set { SetProperty(ref _isForceRegionSelected, value, nameof(IsForceRegionSelected)); }
        }
        
        public bool? IsRegionBelowUserPercentage
        {
            get { return _isRegionBelowUserPercentage; }
            set
            {
                // The value is stored first. Then the mode is switched to match: a value goes into
                // the region sub-action and selects region mode, and null selects range mode.
                SetProperty(ref _isRegionBelowUserPercentage, value, nameof(IsRegionBelowUserPercentage));
                if (value.HasValue)
                {
                    ForceRegionToggleInputAction.IsRegionBelowUserPercentage = value.Value;
                    IsForceRegionSelected = true;
                    return;
                }
                IsForceRegionSelected = false;
            }
        }

        /// <summary>
        /// Only ForceRegionToggle and ForceRange type ids are accepted. The matching sub-action
        /// wraps the passed action's config object. The other sub-action gets a new default config
        /// from InputActionType.Create.
        /// </summary>
        public ForceClickInputAction(InputAction forceClickInputAction)
        {
            switch (forceClickInputAction.SpecificInputActionType.Id)
            {
                case InputActionTypeId.ForceRegionToggle:
                    ForceRegionToggleInputAction = new ForceRegionToggleInputAction((ForceRegionToggleInputActionType)forceClickInputAction.SpecificInputActionType);
                    ForceRangeInputAction = new ForceRangeInputAction((ForceRangeInputActionType)InputActionType.Create(InputActionTypeId.ForceRange));
                    // The setter writes to both sub-actions, so the new default range action takes
                    // on the region action's button.
                    SelectedMouseButton = ForceRegionToggleInputAction.SelectedMouseButton;
                    // This writes the backing field directly. Using the property setter would push
                    // the value back into the region action and rerun the mode switch.
                    _isRegionBelowUserPercentage = ForceRegionToggleInputAction.IsRegionBelowUserPercentage;
                    IsForceRegionSelected = true;
                    break;
                case InputActionTypeId.ForceRange:
                    ForceRegionToggleInputAction = new ForceRegionToggleInputAction((ForceRegionToggleInputActionType)InputActionType.Create(InputActionTypeId.ForceRegionToggle));
                    ForceRangeInputAction = new ForceRangeInputAction((ForceRangeInputActionType)forceClickInputAction.SpecificInputActionType);
                    // The button is copied from the range action into the freshly created region
                    // action, so both sub-actions start in agreement.
                    SelectedMouseButton = ForceRangeInputAction.SelectedMouseButton;
                    _isRegionBelowUserPercentage = null;
                    IsForceRegionSelected = false;
                    break;
                default:
                    throw new ArgumentException("The Input Action argument can only be a force region or force range input action.");
            }
        }

        public override string DeactivationDisplayString
        {
            get
            {
                if (!IsForceRegionSelected)
                {
                    return string.Empty;
                }
                return ForceRegionToggleInputAction.DeactivationDisplayString;
            }
        }

        public UiConstants.UserInputType InputActionUserInputType
        {
            get { return UiConstants.UserInputType.ForceClick; }
        }

        /// <summary>
        /// Reads come from the selected sub-action, but writes go to both. For example, setting a
        /// button while in range mode and then switching to region mode still shows that button.
        /// </summary>
        public ZMouseButton SelectedMouseButton
        {
            get
            {
                if (!IsForceRegionSelected)
                {
                    return ForceRangeInputAction.SelectedMouseButton;
                }

                return ForceRegionToggleInputAction.SelectedMouseButton;
            }
            set
            {
                ForceRegionToggleInputAction.SelectedMouseButton = value;
                ForceRangeInputAction.SelectedMouseButton = value;
            }
        }
    }
}
