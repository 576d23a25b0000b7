/*
 * Exposes a joystick slider output item, which stores a list of percentage ranges, and uses only
 * the first range in that list. The two percentage properties convert between the item's tenths
 * and the whole percentages shown in the UI. Both read through Range, so reading either one fills
 * an empty list with a default range.
 */
using System;
using System.Linq;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class JoystickSliderOutputAction : OutputAction
    {
        public readonly JoystickSliderOutputActionItem JoystickSliderOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => JoystickSliderOutputActionItem;

        public override string OutputDisplayString => $"{LowerPercentage} - {UpperPercentage}";

        public PercentageRange Range
        {
            get
            {
                // Reading Range has a side effect: an empty list gets one range from 0 to
                // UiConstants.ConfigPercentageRangeMax, so First always finds an element.
                if (!JoystickSliderOutputActionItem.Ranges.Any())
                {
                    JoystickSliderOutputActionItem.Ranges.Add(new PercentageRange { StartPercentageTenths = 0, EndPercentageTenths = UiConstants.ConfigPercentageRangeMax });
                }
                return JoystickSliderOutputActionItem.Ranges.First();
            }
            set
            {
                // Clearing first keeps the list at exactly one entry, which is the one the getter
                // returns.
                JoystickSliderOutputActionItem.Ranges.Clear();
                JoystickSliderOutputActionItem.Ranges.Add(value);
            }
        }
        public double LowerPercentage
        {
            // Tenths become percent, so 255 reads as 25.5.
            get { return Range.StartPercentageTenths/10.0; }
            set
            {
                var percentage = Validators.RestrictToValidPercentage(value);
                // Convert.ToUInt16 rounds to the nearest whole tenth, so 12.34 percent is stored
                // as 123.
                Range.StartPercentageTenths = Convert.ToUInt16(percentage*10);
                OnPropertyChanged();
            }
        }
        public double UpperPercentage
        {
            get { return Range.EndPercentageTenths/10.0; }
            set
            {
                var percentage = Validators.RestrictToValidPercentage(value);
                Range.EndPercentageTenths = Convert.ToUInt16(percentage * 10);
                OnPropertyChanged();
            }
        }


        public JoystickSliderOutputAction(JoystickSliderOutputActionItem joystickSliderOutputActionItem)
        {
            JoystickSliderOutputActionItem = joystickSliderOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.JoystickSlider;
        }
    }

}
