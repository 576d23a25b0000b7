/*
 * Exposes an OLED set output item for binding, presenting the Mode and Message held in its nested
 * OledConfigurationParameters object. Reads come from that object, and writes go back to it
 * through SetProperty. The label comes from a switch on Mode, and only the Message mode includes
 * the Message text. Editing Message therefore changes the label only while that mode is selected.
 */
using System;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class OledSetOutputAction : OutputAction
    {
        public readonly OledSetOutputActionItem OledSetOutputActionItem;


        public override OutputActionItem SpecificOutputActionItem => OledSetOutputActionItem;

        public override string OutputDisplayString => GetOutputDisplayString();

        public OledConfigMode Mode
        {
            get { return OledSetOutputActionItem.OledConfigurationParameters.Mode; }
            // The nested parameters object, not the item itself, is what SetProperty updates here.
            set { SetProperty(OledSetOutputActionItem.OledConfigurationParameters, () => OledSetOutputActionItem.OledConfigurationParameters.Mode, value); }
        }
        public string Message
        {
            get { return OledSetOutputActionItem.OledConfigurationParameters.Message; }
            set { SetProperty(OledSetOutputActionItem.OledConfigurationParameters, () => OledSetOutputActionItem.OledConfigurationParameters.Message, value); }
        }


        public OledSetOutputAction(OledSetOutputActionItem oledSetOutputActionItem)
        {
            OledSetOutputActionItem = oledSetOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.OledSet;
        }
        private string GetOutputDisplayString()
        {
            // Each listed mode maps to its own localized string. Any other enum value makes
            // reading OutputDisplayString throw ArgumentOutOfRangeException, so a new
            // OledConfigMode member needs a case here before it can be displayed.
            switch (Mode)
            {
                case OledConfigMode.None:
                    return DisplayStrings.OledSetOutputBlank;
                case OledConfigMode.Message:
                    return string.Format(DisplayStrings.OledCustomMessageFormat, Message);
                case OledConfigMode.Dpi:
                    return DisplayStrings.OledSetOutputDpi;
                case OledConfigMode.Profile:
                    return DisplayStrings.OledSetOutputProfile;
                case OledConfigMode.Forces:
                    return DisplayStrings.OledSetOutputForces;
                case OledConfigMode.Angle:
                    return DisplayStrings.OledSetOutputAngles;
                case OledConfigMode.WallpaperCube:
                    return DisplayStrings.OledSetOutputCube;
                case OledConfigMode.FirmwareVersion:
                    return DisplayStrings.OledSetOutputVersion;
                case OledConfigMode.Test:
                    return DisplayStrings.OledSetOutputTest;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
