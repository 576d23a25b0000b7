using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Xunit;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig.Tests
{
    public class ConfigurationItemTests
    {
        [Fact]
        public void CopiedMappingsKeepTheirDelayAndBlockSettings()
        {
            var mapping = new ActionMappingItem { OutputActionSequenceDelay = 10, ShouldBlockOnActivation = true, ActionMappingIndexToBlockOnActivation = 1, ShouldBlockOnDeactivation = true };
            var group = new UserConfigurationGroupItem();
            group.ActionMappings.Add(mapping);

            Assert.Equal(mapping.ItemBytes(), mapping.Clone().ItemBytes());
            Assert.Equal(group.ItemBytes(), group.Clone().ItemBytes());
        }

        [Fact]
        public void ReplacingOrRemovingAMappingByIndexKeepsTheGroupListWhole()
        {
            var group = new UserConfigurationGroupItem();
            var parent = new ActionMappingItem();
            var child = new ActionMappingItem();
            group.ActionMappings.Add(parent);
            parent.Children.Add(child);

            var other = new ActionMappingItem();
            group.ActionMappings[1] = other;
            Assert.Equal(new[] { parent, other }, group.ActionMappings);

            parent.Children.Add(child);
            group.ActionMappings.RemoveAt(0);
            Assert.Equal(new[] { other }, group.ActionMappings);
            Assert.Null(child.Predecessor);
        }

        [Fact]
        public void ReadingTheRightRangeOfAMirroredStickAddsNoRange()
        {
            var stick = new GamepadStickOutputActionItem { Mirrored = true };
            var parameters = stick.Parameters.ToArray();

            Assert.Equal(500, stick.RightRange.StartPercentageTenths);
            Assert.True(stick.IsValid);
            Assert.Equal(parameters, stick.Parameters);
        }

        [Fact]
        public void SettingTheButtonStateKeepsUsesData()
        {
            var key = new KeyboardKeyOutputActionItem { KeyCode = KeyCode.A, UsesData = true, ButtonState = ButtonState.DownOn };

            Assert.True(key.UsesData);
            Assert.Equal(DataType.OneBool, key.DataType);
        }

        [Fact]
        public void GroupTextAndDatesPackInTheFixedFormatWithTheirLengths()
        {
            var group = new UserConfigurationGroupItem { Description = new string('d', 300) };
            var content = group.ItemContent.ToArray();
            Assert.Equal(content.Length - 5, content[4]);

            group = new UserConfigurationGroupItem { CreationDate = new DateTimeOffset(2020, 1, 2, 3, 4, 0, TimeSpan.Zero) };
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                content = group.ItemContent.ToArray();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("\u00112020-01-02T03:04Z", Encoding.ASCII.GetString(content, 4, content.Length - 4));
        }
    }
}
