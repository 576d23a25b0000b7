/*
 * Builds the default root user configuration as a tree of action mappings, each pairing an input
 * action type with lists of output actions for activation and deactivation. The single static
 * method creates every object itself and fills in the output lists. It then appends 28 mappings to
 * the group's ActionMappings in a fixed order: system sleep and wake events, surface motion,
 * buttons, scroll wheel, then IMU angle regions and ranges. Five button mappings also get a
 * force-region-toggle mapping that emits a haptic pulse. These sit in the button's Children rather
 * than at the top level. Nothing is cached, so each call returns an independent graph.
 */
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionItems;
using NBit;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig
{
    /// <summary>
    /// The class holds no fields. Its only member is the static factory below, so there is nothing
    /// to construct or share between calls.
    /// </summary>
    public class UserConfigurationGroupItemBuilder
    {

        /// <summary>
        /// The order of the Add calls below fixes the order of the returned ActionMappings list.
        /// Reordering them reorders what the caller sees. Moving a force-region mapping from
        /// Children into the top-level list changes the tree shape rather than just adding an
        /// entry.
        /// </summary>
        public static UserConfigurationGroupItem CreateDefaultRootUserConfigurationGroupItem()
        {
            // The group starts in whatever state its constructor leaves it. Every mapping built
            // below is appended to its ActionMappings list.
            UserConfigurationGroupItem userConfigurationGroupItem = new UserConfigurationGroupItem();

            // INPUT_ACTION_MAPPING sleep.
            ActionMappingItem actionMappingItemSleep = new ActionMappingItem()
            {
                InputActionType = new SystemEventInputActionType()
                { Code = InputActionEnums.SystemEventCode.SleepModeChanged }
            };
            // Act - Return to root profile
            actionMappingItemSleep.ActivationOutputActionItems.Add(new ProfileJumpOutputActionItem()
            {
                ProfileJumpId = new ProfileJumpId()
                {
                    ProfileIndex = byte.MaxValue,
                    SubProfileIndex = byte.MaxValue
                }
            });
            // The sleep mapping is first in the list and only fills its activation list; nothing
            // is added to its deactivation list. Both jump indexes are byte.MaxValue, 255, the top
            // of the byte range.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemSleep);

            // INPUT_ACTION_MAPPING wake.
            ActionMappingItem actionMappingItemWake = new ActionMappingItem()
            {
                InputActionType = new SystemEventInputActionType()
                { Code = InputActionEnums.SystemEventCode.WakeModeChanged }
            };
            // Act - Set a single default DPI level
            actionMappingItemWake.ActivationOutputActionItems.Add(new DpiConfigureOutputActionItem()
            {
                DefaultLevelIndex = 0,
                Levels =
                {
                    new DpiValue()
                    {
                        // DefaultLevelIndex 0 refers to this level, the only entry added to
                        // Levels, so the index is in range. Inserting another level ahead of it
                        // would change which level index 0 selects. X and Y use the same constant,
                        // giving equal DPI on both axes.
                        XDpi = Constants.DpiDefault,
                        YDpi = Constants.DpiDefault
                    }
                }
            });
            // Act - Set to min lift off
            actionMappingItemWake.ActivationOutputActionItems.Add(new LiftOffSelectOutputActionItem()
            {
                Level = OutputActionEnums.LiftOffLevel.Min
            });
            // Act - Set to esports mode
            actionMappingItemWake.ActivationOutputActionItems.Add(new GameDeviceSelectOutputActionItem()
            {
                GameDevice = OutputActionEnums.GameDevice.Esports
            });
            // Act - Set the led color to green static.
            actionMappingItemWake.ActivationOutputActionItems.Add(new LedSetOutputActionItem()
            {
                LedConfigurationParameters =
                {
                    Mode = OutputActionEnums.LedConfigMode.Static,
                    Colour1 = new Types.Colour()
                    {
                        R = 0,
                        G = 0xff,
                        B = 0x31
                    }
                }
            });
            // The OLED is set to battery mode as the fifth and last wake action. The wake
            // activation list holds DPI, lift-off, game device, LED and OLED in the order they
            // were added.
            actionMappingItemWake.ActivationOutputActionItems.Add(new OledSetOutputActionItem()
            {
                OledConfigurationParameters =
                {
                    Mode = OutputActionEnums.OledConfigMode.Battery
                }
            });
            // The wake mapping is second in ActionMappings, after sleep. Like sleep, it has
            // nothing in its deactivation list.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemWake);

            // INPUT_ACTION_MAPPING surface.
            ActionMappingItem actionMappingItemSurface = new ActionMappingItem()
            {
                InputActionType = new SurfaceCombinedInputActionType()
                {
                    Direction =  InputActionEnums.SurfaceDirection.ForwardsAndBackwards,
                    CountDivisor = 1,
                    Repeat = true
                }
            };
            // Act - Simulate mouse tracking right and left by 1
            actionMappingItemSurface.ActivationOutputActionItems.Add(new MousePointerOutputActionItem()
            {
                XCount = 1,
                YCount = 1,
                Axis = OutputActionEnums.PointerAxis.X
            });
            // Surface movement in either direction, with CountDivisor 1 and Repeat set, maps to
            // one pointer output with Axis X. XCount and YCount are both 1. The surface mapping is
            // third in the list and has no deactivation output.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemSurface);

            // INPUT_ACTION_MAPPING button left.
            ActionMappingItem actionMappingItemButtonLeft = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.Left
                }
            };
            // Act - Simulate a mouse button press
            actionMappingItemButtonLeft.ActivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 0,
                ButtonState = ButtonState.DownOn
            });
            // Act - Simulate a mouse button release
            actionMappingItemButtonLeft.DeactivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 0,
                ButtonState = ButtonState.UpOff
            });
            // This is the child mapping for the left button's force region. Its Region is left as
            // constructed, unlike the middle button below, which overrides the thresholds.
            ActionMappingItem actionMappingItemButtonLeftForceRegionToggle = new ActionMappingItem()
            {
                InputActionType = new ForceRegionToggleInputActionType()
                {
                    Button = ZMouseButton.Left
                }
            };
            // Act - Simulate a haptic pulse to the device (0% strength indicating that we should use the configured primary haptic strength)
            actionMappingItemButtonLeftForceRegionToggle.ActivationOutputActionItems.Add(new HapticFeedbackOutputActionItem()
            {
                StrengthPercentage = 0
            });
            // Act - Deactivate, do nothing on release.
            actionMappingItemButtonLeftForceRegionToggle.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The left button mapping goes into the top-level list, while its force-region mapping
            // goes only into its Children. So the haptic mapping is reachable through the button
            // mapping, not directly from ActionMappings.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemButtonLeft);
            // ButtonId 0 in this mapping's press and release outputs pairs with Left. The other
            // emitting buttons use 1 to 4 in the order right, middle, thumb bottom, thumb top.
            actionMappingItemButtonLeft.Children.Add(actionMappingItemButtonLeftForceRegionToggle);

            // INPUT_ACTION_MAPPING button right.
            ActionMappingItem actionMappingItemButtonRight = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.Right
                }
            };
            // Act - Simulate a mouse button press
            actionMappingItemButtonRight.ActivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 1,
                ButtonState = ButtonState.DownOn
            });
            // Act - Simulate a mouse button release
            actionMappingItemButtonRight.DeactivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 1,
                ButtonState = ButtonState.UpOff
            });
            // The right button's child has the same shape as the left one: default Region, a
            // haptic pulse on activation, DoNothing on deactivation.
            ActionMappingItem actionMappingItemButtonRightForceRegionToggle = new ActionMappingItem()
            {
                InputActionType = new ForceRegionToggleInputActionType()
                {
                    Button = ZMouseButton.Right
                }
            };
            // Act - Simulate a haptic pulse to the device (0% strength indicating that we should use the configured primary haptic strength)
            actionMappingItemButtonRightForceRegionToggle.ActivationOutputActionItems.Add(new HapticFeedbackOutputActionItem()
            {
                StrengthPercentage = 0
            });
            // Act - Deactivate, do nothing on release.
            actionMappingItemButtonRightForceRegionToggle.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The right button uses ButtonId 1 for both its press and release outputs, so the down
            // and up events name the same button.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemButtonRight);
            // This child is nested under the right button mapping only and is not added to
            // ActionMappings.
            actionMappingItemButtonRight.Children.Add(actionMappingItemButtonRightForceRegionToggle);

            // INPUT_ACTION_MAPPING button middle.
            ActionMappingItem actionMappingItemButtonMiddle = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.Middle
                }
            };
            // Act - Simulate a mouse button press
            actionMappingItemButtonMiddle.ActivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 2,
                ButtonState = ButtonState.DownOn
            });
            // Act - Simulate a mouse button release
            actionMappingItemButtonMiddle.DeactivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 2,
                ButtonState = ButtonState.UpOff
            });
            // Region values are in tenths of a percent. Entry 800 to 1000 means 80.0% to 100.0%,
            // and exit 700 to 1000 means 70.0% to 100.0%. The exit band starts 10 points lower
            // than the entry band, so a reading of 75.0% lies inside the exit band but outside the
            // entry band.
            ActionMappingItem actionMappingItemButtonMiddleForceRegionToggle = new ActionMappingItem()
            {
                InputActionType = new ForceRegionToggleInputActionType()
                {
                    Button = ZMouseButton.Middle,
                    Region =
                    {
                         EntryStartPercentageTenths = 800,
                         EntryEndPercentageTenths = 1000,
                         ExitStartPercentageTenths = 700,
                         ExitEndPercentageTenths = 1000
                    }
                }
            };
            // Act - Simulate a haptic pulse to the device (0% strength indicating that we should use the configured primary haptic strength)
            actionMappingItemButtonMiddleForceRegionToggle.ActivationOutputActionItems.Add(new HapticFeedbackOutputActionItem()
            {
                StrengthPercentage = 0
            });
            // Act - Deactivate, do nothing on release.
            actionMappingItemButtonMiddleForceRegionToggle.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The middle button's press and release both use ButtonId 2.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemButtonMiddle);
            // The middle button's child is the only one of the five force-region children that
            // overrides Region. The other four keep whatever values the Region object starts with.
            actionMappingItemButtonMiddle.Children.Add(actionMappingItemButtonMiddleForceRegionToggle);

            // INPUT_ACTION_MAPPING scroll down.
            ActionMappingItem actionMappingItemScrollDown = new ActionMappingItem()
            {
                InputActionType = new ScrollInputActionType()
                {
                    CountDivisor = 1,
                    ScrollWheelDirection = InputActionEnums.ScrollWheelDirection.Forwards
                }
            };
            // Act - Simulate mouse scrolling down by 1
            actionMappingItemScrollDown.ActivationOutputActionItems.Add(new MouseScrollOutputActionItem()
            {
                Count = 1,
                ScrollDirection = OutputActionEnums.ScrollDirection.Down
            });
            // Forwards wheel input maps to a Down scroll output, with CountDivisor 1 and a count
            // of 1. Only the activation list is filled.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemScrollDown);

            // INPUT_ACTION_MAPPING scroll up.
            ActionMappingItem actionMappingItemScrollUp = new ActionMappingItem()
            {
                InputActionType = new ScrollInputActionType()
                {
                    CountDivisor = 1,
                    ScrollWheelDirection = InputActionEnums.ScrollWheelDirection.Backwards
                }
            };
            // Act - Simulate mouse scrolling up by 1
            actionMappingItemScrollUp.ActivationOutputActionItems.Add(new MouseScrollOutputActionItem()
            {
                Count = 1,
                ScrollDirection = OutputActionEnums.ScrollDirection.Up
            });
            // This is the reverse pairing: Backwards wheel input maps to an Up scroll output.
            // Swapping the two wheel directions here and in the mapping above would invert
            // scrolling.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemScrollUp);

            // INPUT_ACTION_MAPPING zmouse thumb bottom.
            ActionMappingItem actionMappingItemZmouseThumbBottomButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.ThumbBottom
                }
            };
            // Act - Simulate a mouse button press
            actionMappingItemZmouseThumbBottomButton.ActivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 3,
                ButtonState = ButtonState.DownOn
            });
            // Act - Simulate a mouse button release
            actionMappingItemZmouseThumbBottomButton.DeactivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 3,
                ButtonState = ButtonState.UpOff
            });
            // The bottom thumb button uses ButtonId 3 for press and release. Unlike left, right
            // and middle, it gets no force-region child.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemZmouseThumbBottomButton);

            // INPUT_ACTION_MAPPING zmouse thumb top.
            ActionMappingItem actionMappingItemZmouseThumbTopButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.ThumbTop
                }
            };
            // Act - Simulate a mouse button press
            actionMappingItemZmouseThumbTopButton.ActivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 4,
                ButtonState = ButtonState.DownOn
            });
            // Act - Simulate a mouse button release
            actionMappingItemZmouseThumbTopButton.DeactivationOutputActionItems.Add(new MouseButtonOutputActionItem()
            {
                ButtonId = 4,
                ButtonState = ButtonState.UpOff
            });
            // The top thumb button uses ButtonId 4. It is the last button mapping that emits a
            // mouse button output; the buttons after it produce no output of their own.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemZmouseThumbTopButton);

            // INPUT_ACTION_MAPPING zmouse edge front.
            ActionMappingItem actionMappingItemEdgeFrontButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.EdgeFront
                }
            };
            // Act - Do nothing
            actionMappingItemEdgeFrontButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemEdgeFrontButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The front edge button has DoNothing in both its activation and deactivation lists.
            // The mapping exists for the button but produces no output on press or release.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemEdgeFrontButton);

            // INPUT_ACTION_MAPPING zmouse edge rear.
            ActionMappingItem actionMappingItemEdgeRearButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.EdgeRear
                }
            };
            // Act - Do nothing
            actionMappingItemEdgeRearButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemEdgeRearButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The rear edge button has the same pair of DoNothing outputs as the front edge button
            // and no child mapping.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemEdgeRearButton);

            // INPUT_ACTION_MAPPING zmouse fingertip left.
            ActionMappingItem actionMappingItemFingertipLeftButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.FingertipLeft
                }
            };
            // Act - Do nothing
            actionMappingItemFingertipLeftButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemFingertipLeftButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Although the fingertip button's own mapping does nothing, this force-region child
            // still emits a haptic pulse on activation, using a default Region.
            ActionMappingItem actionMappingItemFingertipLeftButtonForceRegionToggle = new ActionMappingItem()
            {
                InputActionType = new ForceRegionToggleInputActionType()
                {
                    Button = ZMouseButton.FingertipLeft
                }
            };
            // Act - Simulate a haptic pulse to the device (0% strength indicating that we should use the configured primary haptic strength)
            actionMappingItemFingertipLeftButtonForceRegionToggle.ActivationOutputActionItems.Add(new HapticFeedbackOutputActionItem()
            {
                StrengthPercentage = 0
            });
            // Act - Deactivate, do nothing on release.
            actionMappingItemFingertipLeftButtonForceRegionToggle.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The left fingertip button mapping goes into ActionMappings. Its haptic child is
            // attached to its Children on the next line and nowhere else.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemFingertipLeftButton);
            actionMappingItemFingertipLeftButton.Children.Add(actionMappingItemFingertipLeftButtonForceRegionToggle);

            // INPUT_ACTION_MAPPING zmouse fingertip right.
            ActionMappingItem actionMappingItemFingertipRightButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.FingertipRight
                }
            };
            // Act - Do nothing
            actionMappingItemFingertipRightButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemFingertipRightButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The right fingertip child mirrors the left one: default Region, a haptic pulse on
            // activation, DoNothing on deactivation.
            ActionMappingItem actionMappingItemFingertipRightButtonForceRegionToggle = new ActionMappingItem()
            {
                InputActionType = new ForceRegionToggleInputActionType()
                {
                    Button = ZMouseButton.FingertipRight
                }
            };
            // Act - Simulate a haptic pulse to the device (0% strength indicating that we should use the configured primary haptic strength)
            actionMappingItemFingertipRightButtonForceRegionToggle.ActivationOutputActionItems.Add(new HapticFeedbackOutputActionItem()
            {
                StrengthPercentage = 0
            });
            // Act - Deactivate, do nothing on release.
            actionMappingItemFingertipRightButtonForceRegionToggle.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // The right fingertip button mapping is added to the top level. Its DoNothing pair
            // means any output on this button comes only from the child below.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemFingertipRightButton);
            // This is the fifth and last force-region child; the trigger and IMU mappings after it
            // have no children.
            actionMappingItemFingertipRightButton.Children.Add(actionMappingItemFingertipRightButtonForceRegionToggle);

            // INPUT_ACTION_MAPPING zmouse trigger left push.
            ActionMappingItem actionMappingItemTrigLeftPushButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.TriggerLeftPush
                }
            };
            // Act - Do nothing
            actionMappingItemTrigLeftPushButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemTrigLeftPushButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Left trigger push, like the three trigger mappings after it, is a ButtonToggle with
            // DoNothing in both lists and no child mapping.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemTrigLeftPushButton);

            // INPUT_ACTION_MAPPING zmouse trigger left pull.
            ActionMappingItem actionMappingItemTrigLeftPullButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.TriggerLeftPull
                }
            };
            // Act - Do nothing
            actionMappingItemTrigLeftPullButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemTrigLeftPullButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Pull is a separate ZMouseButton value from push, so each trigger direction has its
            // own mapping.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemTrigLeftPullButton);

            // INPUT_ACTION_MAPPING zmouse trigger right push.
            ActionMappingItem actionMappingItemTrigRightPushButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.TriggerRightPush
                }
            };
            // Act - Do nothing
            actionMappingItemTrigRightPushButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemTrigRightPushButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Right trigger push has the same DoNothing pair as the left trigger mappings.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemTrigRightPushButton);

            // INPUT_ACTION_MAPPING zmouse trigger right pull.
            ActionMappingItem actionMappingItemTrigRightPullButton = new ActionMappingItem()
            {
                InputActionType = new ButtonToggleInputActionType()
                {
                    Button = ZMouseButton.TriggerRightPull
                }
            };
            // Act - Do nothing
            actionMappingItemTrigRightPullButton.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Act - Do nothing
            actionMappingItemTrigRightPullButton.DeactivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Right trigger pull is the last button mapping; the remaining mappings use IMU angle
            // input types.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemTrigRightPullButton);

            // INPUT_ACTION_MAPPING zmouse rotation enter tilt left.
            ActionMappingItem actionMappingItemRotationEnterTiltLeft = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.TiltSides,
                    Region =
                    {
                        EntryStartDegreeTenths = 0,
                        EntryEndDegreeTenths = 1788, // 178.8 degrees
                        ExitStartDegreeTenths = 0,
                        ExitEndDegreeTenths = 1793 // 179.3 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationEnterTiltLeft.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // Angle values are in tenths of a degree. In this tilt-sides region, entry ends at
            // 178.8 and exit at 179.3, so the exit band extends 0.5 degrees past the entry band.
            // Only the activation list is filled; no deactivation output is added.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationEnterTiltLeft);

            // INPUT_ACTION_MAPPING zmouse rotation enter tilt right.
            ActionMappingItem actionMappingItemRotationEnterTiltRight = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.TiltSides,
                    Region =
                    {
                        EntryStartDegreeTenths = 0,
                        EntryEndDegreeTenths = 1700, // 170.0 degrees
                        ExitStartDegreeTenths = 0,
                        ExitEndDegreeTenths = 1710 // 171.0 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationEnterTiltRight.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This is the second tilt-sides region, with lower bounds: entry up to 170.0 and exit
            // up to 171.0, a 1.0-degree gap between the two end points.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationEnterTiltRight);

            // INPUT_ACTION_MAPPING zmouse rotation exit tilt left.
            ActionMappingItem actionMappingItemRotationExitTiltLeft = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.TiltSides,
                    Region =
                    {
                        EntryStartDegreeTenths = 1812, // 181.2 degrees
                        EntryEndDegreeTenths = 3600, // 360.0 degrees
                        ExitStartDegreeTenths = 1807, // 180.7 degrees
                        ExitEndDegreeTenths = 3600 // 360.0 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationExitTiltLeft.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This mirrors the 178.8/179.3 region about 180.0 degrees. 180.0 - 178.8 = 1.2 gives
            // the entry start 181.2, and 180.0 - 179.3 = 0.7 gives the exit start 180.7. Both
            // bands run up to 360.0.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationExitTiltLeft);

            // INPUT_ACTION_MAPPING zmouse rotation exit tilt right.
            ActionMappingItem actionMappingItemRotationExitTiltRight = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.TiltSides,
                    Region =
                    {
                        EntryStartDegreeTenths = 1900, // 190.0 degrees
                        EntryEndDegreeTenths = 3600, // 360.0 degrees
                        ExitStartDegreeTenths = 1890, // 189.0 degrees
                        ExitEndDegreeTenths = 3600 // 360.0 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationExitTiltRight.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This mirrors the 170.0/171.0 region: 180.0 + 10.0 = 190.0 for the entry start and
            // 180.0 + 9.0 = 189.0 for the exit start, again up to 360.0.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationExitTiltRight);

            // INPUT_ACTION_MAPPING zmouse rotation enter forwards and backwards.
            ActionMappingItem actionMappingItemRotationEnterForwardsAndBackwards = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.ForwardsAndBackwards,
                    Region =
                    {
                        EntryStartDegreeTenths = 0,
                        EntryEndDegreeTenths = 1788, // 178.8 degrees
                        ExitStartDegreeTenths = 0,
                        ExitEndDegreeTenths = 1793 // 179.3 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationEnterForwardsAndBackwards.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // From here the same four regions repeat on the ForwardsAndBackwards axis. This one
            // has the same numbers as the 178.8/179.3 tilt-sides region.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationEnterForwardsAndBackwards);

            // INPUT_ACTION_MAPPING zmouse rotation enter forwards and backwards.
            ActionMappingItem actionMappingItemRotationEnterToppleForwardsAndBackwards = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.ForwardsAndBackwards,
                    Region =
                    {
                        EntryStartDegreeTenths = 0,
                        EntryEndDegreeTenths = 1700, // 170.0 degrees
                        ExitStartDegreeTenths = 0,
                        ExitEndDegreeTenths = 1710 // 171.0 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationEnterToppleForwardsAndBackwards.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This is the ForwardsAndBackwards counterpart of the 170.0/171.0 region.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationEnterToppleForwardsAndBackwards);

            // INPUT_ACTION_MAPPING zmouse rotation exit forwards and backwards.
            ActionMappingItem actionMappingItemRotationExitForwardsAndBackwards = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.ForwardsAndBackwards,
                    Region =
                    {
                        EntryStartDegreeTenths = 1812, // 181.2 degrees
                        EntryEndDegreeTenths = 3600, // 360.0 degrees
                        ExitStartDegreeTenths = 1807, // 180.7 degrees
                        ExitEndDegreeTenths = 3600 // 360.0 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationExitForwardsAndBackwards.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This is the ForwardsAndBackwards counterpart of the region starting at 181.2 for
            // entry and 180.7 for exit.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationExitForwardsAndBackwards);

            // INPUT_ACTION_MAPPING zmouse rotation exit forwards and backwards.
            ActionMappingItem actionMappingItemRotationExitToppleForwardsAndBackwards = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRegionToggleInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.ForwardsAndBackwards,
                    Region =
                    {
                        EntryStartDegreeTenths = 1900, // 190.0 degrees
                        EntryEndDegreeTenths = 3600, // 360.0 degrees
                        ExitStartDegreeTenths = 1890, // 189.0 degrees
                        ExitEndDegreeTenths = 3600 // 360.0 degrees
                    }
                }
            };
            // Act - Do nothing
            actionMappingItemRotationExitToppleForwardsAndBackwards.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This is the ForwardsAndBackwards counterpart of the 190.0/189.0 region and the last
            // of the eight region mappings.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemRotationExitToppleForwardsAndBackwards);

            // INPUT_ACTION_MAPPING surface corrected left.
            ActionMappingItem actionMappingItemSurfaceCorrectedLeft = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRangeInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.TiltSides,
                    LeftRange =
                    {
                        StartDegreeTenths = 1720, // 172.0 degrees
                        EndDegreeTenths = 1800 // 180.0 degrees
                    },
                    Mirrored = true // To make it symmetrical with the right hand rule
                }
            };
            // Act - Do nothing
            actionMappingItemSurfaceCorrectedLeft.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This tilt-sides range runs from 172.0 to 180.0 degrees, an 8.0-degree span. It is
            // set only through LeftRange, with Mirrored true. Unlike the region mappings above, it
            // has a single start and end pair rather than separate entry and exit bands.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemSurfaceCorrectedLeft);

            // INPUT_ACTION_MAPPING surface corrected right.
            ActionMappingItem actionMappingItemSurfaceCorrectedRight = new ActionMappingItem()
            {
                InputActionType = new ImuAngleRangeInputActionType()
                {
                    Axis = InputActionEnums.AngleAxis.ForwardsAndBackwards,
                    LeftRange =
                    {
                        StartDegreeTenths = 1760, // 176.0 degrees
                        EndDegreeTenths = 1800 // 180.0 degrees
                    },
                    Mirrored = true // To make it symmetrical with the right hand rule
                }
            };
            // Act - Do nothing
            actionMappingItemSurfaceCorrectedRight.ActivationOutputActionItems.Add(new DoNothingOutputActionItem());
            // This range uses the ForwardsAndBackwards axis and a narrower 4.0-degree span, 176.0
            // to 180.0, also set through LeftRange with Mirrored true. It is the 28th and last
            // top-level mapping.
            userConfigurationGroupItem.ActionMappings.Add(actionMappingItemSurfaceCorrectedRight);

            // Every object in the returned graph was created in this call. Changing the result
            // cannot affect what later calls return.
            return userConfigurationGroupItem;
        }
    }


}
