/*
 * Base for the UI-side input action models, each of which wraps a configuration InputActionType
 * and exposes display strings for binding. The two Create factories map either a configuration
 * type id or a user-chosen input kind to the matching wrapper, and Clone reuses the first factory
 * on a cloned configuration. Any property change notification other than one for
 * InputActionDisplayString is followed by one for InputActionDisplayString, so bound summary text
 * refreshes when those properties change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public abstract class InputAction : BindableBaseExtender
    {
        protected InputAction()
        {
        }

        public abstract InputActionType SpecificInputActionType { get; }

        public abstract string InputActionDisplayString { get; }

        /// <summary>
        /// Get-only auto-properties that stay null unless a subclass overrides them.
        /// </summary>
        public virtual string ActivationDisplayString { get; }

        public virtual string DeactivationDisplayString { get; }

        public bool IsToggleType
        {
            get { return SpecificInputActionType.DataType == ZMouseConfig.SubTypes.DataType.Toggle; }
        }

        public List<KeyValuePair<string, UiConstants.UserInputType>> UserInputActionTypes
        {
            get
            {
                // Only button actions can offer ForceClick, and only when their selected button is
                // in ZMouseForceButtons. Every other case gets a new list without the ForceClick
                // entry, while the allowed case returns the shared collection itself.
                var inputAction = this as IZMouseButtonInputAction;
                return inputAction == null || !ZMouseButton.ZMouseForceButtons.Contains(inputAction.SelectedMouseButton)
                    ? DisplayStringCollections.UserInputActionTypes.Where(kvp => kvp.Value != UiConstants.UserInputType.ForceClick).ToList()
                    : DisplayStringCollections.UserInputActionTypes;
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The recursive call comes back through this override with InputActionDisplayString,
            // where this check stops it. A change to any other property therefore also raises
            // InputActionDisplayString once from here.
            if (propertyName != nameof(InputActionDisplayString))
                OnPropertyChanged(nameof(InputActionDisplayString));
        }

        public InputAction Clone()
        {
            // Goes through Create so the copy gets whatever wrapper class the cloned type's id
            // selects, including the outer force or tilt wrapper.
            return Create(SpecificInputActionType.Clone());
        }

        public static InputAction Create(InputActionType inputActionType)
        {
            // Chooses the wrapper by Id and casts to the matching configuration class. An object
            // whose runtime class does not match its Id throws InvalidCastException, and an
            // unlisted Id throws ArgumentOutOfRangeException.
            switch (inputActionType.Id)
            {
                case InputActionTypeId.ButtonToggle:
                    return new ButtonToggleInputAction((ButtonToggleInputActionType)inputActionType);

                case InputActionTypeId.ButtonStream:
                    return new ButtonStreamInputAction((ButtonStreamInputActionType)inputActionType);

                case InputActionTypeId.MouseCombined:
                    return new SurfaceCombinedInputAction((SurfaceCombinedInputActionType)inputActionType);

                case InputActionTypeId.MouseCoordinateToggle:
                    return new SurfaceInputAction((SurfaceInputActionType)inputActionType);

                case InputActionTypeId.WheelStream:
                    return new ScrollInputAction((ScrollInputActionType)inputActionType);

                case InputActionTypeId.KeyboardToggle:
                    return new KeyboardToggleInputAction((KeyboardToggleInputActionType)inputActionType);

                case InputActionTypeId.KeyboardStream:
                    return new KeyboardStreamInputAction((KeyboardStreamInputActionType)inputActionType);

                case InputActionTypeId.ForceRegionToggle:
                    // Force and IMU angle types get a two-level model: the range or region wrapper
                    // sits inside a ForceClickInputAction or ImuAngleInputAction, and that outer
                    // object is what is returned.
                    return new ForceClickInputAction(new ForceRegionToggleInputAction((ForceRegionToggleInputActionType)inputActionType));

                case InputActionTypeId.ForceRangeStream:
                    return new ForceClickInputAction(new ForceRangeInputAction((ForceRangeInputActionType)inputActionType));

                case InputActionTypeId.ImuAngleRegionToggle:
                    return new ImuAngleInputAction(new ImuAngleRegionToggleInputAction((ImuAngleRegionToggleInputActionType)inputActionType));

                case InputActionTypeId.ImuAngleRangeStream:
                    return new ImuAngleInputAction(new ImuAngleRangeInputAction((ImuAngleRangeInputActionType)inputActionType));

                case InputActionTypeId.AuxDeviceToggle:
                    return new AuxDeviceToggleInputAction((AuxDeviceToggleInputActionType)inputActionType);

                case InputActionTypeId.AuxDeviceStream:
                    return new AuxDeviceStreamInputAction((AuxDeviceStreamInputActionType)inputActionType);

                case InputActionTypeId.SystemEventToggle:
                    return new SystemEventInputAction((SystemEventInputActionType)inputActionType);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static InputAction Create(UiConstants.UserInputType userInputType)
        {
            // Builds a default action for a freshly chosen input kind; for example, MouseButton
            // yields a ButtonToggleInputAction over a new ButtonToggle type.
            switch (userInputType)
            {
                case UiConstants.UserInputType.MouseButton:
                    return Create(InputActionType.Create(InputActionTypeId.ButtonToggle));

                case UiConstants.UserInputType.MouseMovement:
                    return Create(InputActionType.Create(InputActionTypeId.MouseCombined));

                case UiConstants.UserInputType.ScrollWheel:
                    return Create(InputActionType.Create(InputActionTypeId.WheelStream));

                case UiConstants.UserInputType.ForceClick:
                    // ForceClick starts as a region toggle built from a directly constructed type
                    // instead of through InputActionType.Create.
                    return new ForceClickInputAction(new ForceRegionToggleInputAction(new ForceRegionToggleInputActionType()));

                case UiConstants.UserInputType.Tilt:
                    // Tilt and Pivot both start as IMU angle region toggles and differ only in the
                    // initial AngleType, LeftTilt or AnticlockwisePivot.
                    return new ImuAngleInputAction(new ImuAngleRegionToggleInputAction(
                        (ImuAngleRegionToggleInputActionType)InputActionType.Create(InputActionTypeId.ImuAngleRegionToggle)) { AngleType = ImuAngleType.LeftTilt });

                case UiConstants.UserInputType.Pivot:
                    return new ImuAngleInputAction(new ImuAngleRegionToggleInputAction(
                        (ImuAngleRegionToggleInputActionType)InputActionType.Create(InputActionTypeId.ImuAngleRegionToggle)) { AngleType = ImuAngleType.AnticlockwisePivot });

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
