/*
 * Unit tests for the UI model layer. They check that output and input action models wrap the
 * configuration item or type they are created from and write edits back into it. They check that
 * the force-click input choice appears only for a button that supports it. They check that the
 * force-region and DPI models keep their stored configuration in line with what they show. The
 * validators, the navigation URI factory and the display-string lookup are tested as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZMouseConfig;
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.InputActions;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Tests
{
    public class ModelTests
    {
        [Fact]
        public void OutputActionWrapsItsItemAndWritesEditsBack()
        {
            // The item is created first and then handed to OutputAction.Create, so the test can
            // check that the model keeps this same instance and writes ButtonId into it.
            var item = (MouseButtonOutputActionItem)OutputActionItem.Create(OutputActionTypeId.MouseButtonOutput);
            var action = (MouseButtonOutputAction)OutputAction.Create(item);
            var changed = new List<string>();
            // Recording every PropertyChanged name lets the test show that setting ButtonId also
            // raises a change for OutputDisplayString, the derived label that a bound view would
            // refresh.
            action.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            action.ButtonId = 3;

            Assert.Same(item, action.SpecificOutputActionItem);
            Assert.Equal(3, item.ButtonId);
            Assert.Contains(nameof(OutputAction.OutputDisplayString), changed);
            // The factory also accepts a user-facing output type, and KeyboardAndMedia must map to
            // the keyboard-key model.
            Assert.IsType<KeyboardKeyOutputAction>(OutputAction.Create(UiConstants.UserOutputType.KeyboardAndMedia));
        }

        [Fact]
        public void InputActionWrapsItsTypeAndCloneSharesNothing()
        {
            var type = InputActionType.Create(InputActionTypeId.ButtonToggle);
            var action = InputAction.Create(type);
            // Clone must give the copy its own input action type, equal in Id but a different
            // instance, so edits made through the clone cannot reach the original.
            var clone = action.Clone();

            Assert.IsType<ButtonToggleInputAction>(action);
            Assert.Same(type, action.SpecificInputActionType);
            Assert.NotSame(type, clone.SpecificInputActionType);
            Assert.Equal(type.Id, clone.SpecificInputActionType.Id);
            // Creating from the ForceClick user type must give a model whose underlying
            // configuration type is ForceRegionToggle.
            var force = InputAction.Create(UiConstants.UserInputType.ForceClick);
            Assert.Equal(InputActionTypeId.ForceRegionToggle, force.SpecificInputActionType.Id);
        }

        [Fact]
        public void ForceClickIsOfferedOnlyForForceButtons()
        {
            var button = (ButtonToggleInputAction)InputAction.Create(UiConstants.UserInputType.MouseButton);
            // Left is chosen as a button for which ForceClick is expected among the offered input
            // types, while the scroll-wheel model, which has no button, must not offer it.
            button.SelectedMouseButton = ZMouseButton.Left;
            var scroll = InputAction.Create(UiConstants.UserInputType.ScrollWheel);

            Assert.Contains(button.UserInputActionTypes, kvp => kvp.Value == UiConstants.UserInputType.ForceClick);
            Assert.DoesNotContain(scroll.UserInputActionTypes, kvp => kvp.Value == UiConstants.UserInputType.ForceClick);
            // Every entry of the shared display-string list needs a non-empty label, and the
            // ForceClick entry must use its own resource string; Single also fails if ForceClick
            // is listed more than once.
            Assert.All(DisplayStringCollections.UserInputActionTypes, kvp => Assert.False(string.IsNullOrEmpty(kvp.Key)));
            Assert.Equal(DisplayStrings.UserInputTypeForceClick,
                DisplayStringCollections.UserInputActionTypes.Single(kvp => kvp.Value == UiConstants.UserInputType.ForceClick).Key);
        }

        [Fact]
        public void ForceRegionStoresTheActiveStateItsLabelShows()
        {
            var type = new ForceRegionToggleInputActionType();
            var action = new ForceRegionToggleInputAction(type);

            // With IsRegionBelowUserPercentage at its default, the label reads as a press and the
            // type stores WhenInput; setting the flag switches both to release, so the label and
            // the stored ActiveState change together.
            action.Percentage = 60;
            Assert.Equal(DisplayStrings.ActiveStatePress, action.ActivationDisplayString);
            Assert.Equal(ActiveStateOption.WhenInput, type.ActiveState);
            action.IsRegionBelowUserPercentage = true;
            Assert.Equal(DisplayStrings.ActiveStateRelease, action.ActivationDisplayString);
            Assert.Equal(ActiveStateOption.Release, type.ActiveState);
        }

        /// <summary>
        /// Builds a DPI output model over a fresh item, with one level per argument and X and Y set
        /// to the same value.
        /// </summary>
        private static DpiConfigureOutputAction DpiLevels(params byte[] dpis)
        {
            var item = new DpiConfigureOutputActionItem();
            foreach (var dpi in dpis) item.Levels.Add(new ZMouseConfig.SubTypes.DpiValue { XDpi = dpi, YDpi = dpi });
            return new DpiConfigureOutputAction(item);
        }

        [Fact]
        public void DeletingADpiLevelKeepsTheDefaultOnAStoredLevel()
        {
            var before = DpiLevels(10, 20, 30, 40);
            // The default is the third level, at index 2. Removing the first level shifts it to
            // index 1, and the stored index must follow so that it still points at the 30 level.
            before.DefaultLevel = before.DpiLevels[2];
            before.RemoveDpiLevel(before.DpiLevels[0]);
            Assert.Equal(1, before.DpiConfigureOutputActionItem.DefaultLevelIndex);
            Assert.Equal(30, before.DefaultLevel.XDpi);

            var deleted = DpiLevels(10, 20, 30);
            // Here the default level itself is deleted. After a level is added, DefaultLevelIndex
            // must still name an existing level, and that level must be the same object as
            // DefaultLevel.
            deleted.DefaultLevel = deleted.DpiLevels[1];
            deleted.RemoveDpiLevel(deleted.DpiLevels[1]);
            deleted.AddDpiLevel();
            Assert.Same(deleted.DpiLevels[deleted.DefaultLevelIndex], deleted.DefaultLevel);
        }

        [Fact]
        public void ALevelCanBeAddedAfterTheLastIsDeleted()
        {
            var dpi = DpiLevels(10);
            // Removing the only level leaves the list empty. AddDpiLevel must still work from that
            // state and leave exactly one level, which makes the item valid again.
            dpi.RemoveDpiLevel(dpi.DpiLevels[0]);
            dpi.AddDpiLevel();

            Assert.Single(dpi.DpiConfigureOutputActionItem.Levels);
            Assert.True(dpi.DpiConfigureOutputActionItem.IsValid);
        }

        [Fact]
        public void DisplayStringsComeFromTheShippedResources()
        {
            // Both lookups must return the literal resource text, and GetString returns null
            // rather than throwing for a key that does not exist.
            Assert.Equal("< Back", DisplayStrings.BackButton);
            Assert.Equal("< Back", DisplayStringHelper.GetString("BackButton"));
            Assert.Null(DisplayStringHelper.GetString("NoSuchString"));
        }
    }

    public class HelperTests
    {
        [Theory]
        [InlineData("123", 5, typeof(byte), true)]
        [InlineData("300", 5, typeof(byte), false)]
        [InlineData("12a", 5, typeof(int), false)]
        [InlineData("123456", 5, typeof(int), false)]
        public void ValidatorsCheckLengthAndNumberType(string text, int length, Type type, bool valid)
        {
            Assert.Equal(valid, Validators.IsValidTextInput(text, length, type));
        }

        [Fact]
        public void ValidatorsClampAnglesAndPercentages()
        {
            Assert.Equal(180, Validators.RestrictToValidAngle(200));
            Assert.Equal(0, Validators.RestrictToValidAngle(-5));
            Assert.Equal(100, Validators.RestrictToValidPercentage(130));
            Assert.Equal(42, Validators.RestrictToValidPercentage(42));
        }

        [Fact]
        public void NavigationUriFactoryMakesRelativeAddressesFromPageNames()
        {
            var uri = NavigationUriFactory.RelativeUri("ActionMappingsView");

            Assert.False(uri.IsAbsoluteUri);
            Assert.Equal("ActionMappingsView", uri.OriginalString);
            Assert.Throws<UriFormatException>(() => NavigationUriFactory.AbsoluteUri("ActionMappingsView"));
        }
    }
}
