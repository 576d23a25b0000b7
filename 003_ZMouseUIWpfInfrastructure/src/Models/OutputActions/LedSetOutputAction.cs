/*
 * Presents an LED-set item's configuration parameters (mode, brightness, duration and two colours)
 * for WPF binding. It converts between WPF Color and SolidColorBrush and the config Colour type.
 * Reads go straight to LedConfigurationParameters, and writes go through SetProperty on that
 * parameters object rather than on the item.
 */
using System.Windows.Media;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.Types;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class LedSetOutputAction : OutputAction
    {
        public readonly LedSetOutputActionItem LedSetOutputActionItem;
        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => LedSetOutputActionItem;

        public override string OutputDisplayString
        {
            get
            {
                // Off and Solid have their own labels, and every other mode is shown as the cycle
                // label.
                switch (Mode)
                {
                    case LedConfigMode.Off:
                        return DisplayStrings.LedSetOutputOff;
                    case LedConfigMode.Solid:
                        return DisplayStrings.LedSetOutputSolidColourLabel;
                    default:
                        return DisplayStrings.LedSetOutputCycle;
                }                
            }
        }
        
        public LedConfigMode Mode
        {
            get { return LedSetOutputActionItem.LedConfigurationParameters.Mode; }
            set { SetProperty(LedSetOutputActionItem.LedConfigurationParameters, nameof(LedSetOutputActionItem.LedConfigurationParameters.Mode), value); }
        }

        public byte Brightness
        {
            get { return LedSetOutputActionItem.LedConfigurationParameters.Brightness; }
            set { SetProperty(LedSetOutputActionItem.LedConfigurationParameters, nameof(LedSetOutputActionItem.LedConfigurationParameters.Brightness), value); }
        }

        /// <summary>
        /// Maps straight onto the parameters' Duration10ms with no scaling, so the value is in units
        /// of 10 ms and is passed through unchanged.
        /// </summary>
        public ushort Duration10ms
        {
            get { return LedSetOutputActionItem.LedConfigurationParameters.Duration10ms; }
            set { SetProperty(LedSetOutputActionItem.LedConfigurationParameters, nameof(LedSetOutputActionItem.LedConfigurationParameters.Duration10ms), value); }
        }

        /// <summary>
        /// Private, so the UI reaches the colours only through the brush properties. FromRgb builds
        /// an opaque colour, so any alpha from the UI is not kept.
        /// </summary>
        private Color Colour1
        {
            get
            {
                return Color.FromRgb(LedSetOutputActionItem.LedConfigurationParameters.Colour1.R,
                    LedSetOutputActionItem.LedConfigurationParameters.Colour1.G,
                    LedSetOutputActionItem.LedConfigurationParameters.Colour1.B);
            }
            set { SetProperty(LedSetOutputActionItem.LedConfigurationParameters, nameof(LedSetOutputActionItem.LedConfigurationParameters.Colour1), GetColour(value)); }
        }

        private Color Colour2
        {
            get
            {
                return Color.FromRgb(LedSetOutputActionItem.LedConfigurationParameters.Colour2.R,
                    LedSetOutputActionItem.LedConfigurationParameters.Colour2.G,
                    LedSetOutputActionItem.LedConfigurationParameters.Colour2.B);
            }
            set { SetProperty(LedSetOutputActionItem.LedConfigurationParameters, nameof(LedSetOutputActionItem.LedConfigurationParameters.Colour2), GetColour(value)); }
        }

        public SolidColorBrush Colour1ColorBrush
        {
            // A new brush is created on each read from the stored RGB values.
            get { return new SolidColorBrush(Colour1); }
            set
            {
                Colour1 = value.Color;
                // Passes a null property name, which WPF bindings treat as every property having
                // changed. This makes the brush properties re-read the new colour.
                OnPropertyChanged((string)null);
            }
        }

        public SolidColorBrush Colour2ColorBrush
        {
            get { return new SolidColorBrush(Colour2); }
            set
            {
                Colour2 = value.Color;
                OnPropertyChanged((string)null);
            }
        }

        public LedSetOutputAction(LedSetOutputActionItem ledSetOutputActionItem  )
        {
            LedSetOutputActionItem = ledSetOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.LedSet;
        }

        /// <summary>
        /// Copies only red, green and blue. The colour's alpha channel is dropped.
        /// </summary>
        public Colour GetColour(Color color)
        {
            return new Colour { R = color.R, G = color.G, B = color.B };
        }
    }
}
