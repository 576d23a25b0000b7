/*
 * Wraps an OLED flash item for binding. Mode and Message live on the item's nested configuration
 * parameters, while the duration and wait option sit on the item itself, so SetProperty is pointed
 * at whichever object holds each value. The label combines a mode description with the duration in
 * whole seconds, and the desired type is OledConfig.
 */
using System;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class OledFlashOutputAction : OutputAction
  {
    public readonly OledFlashOutputActionItem OledFlashOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => OledFlashOutputActionItem;

    public override string OutputDisplayString => GetOutputDisplayString();

    public OledConfigMode Mode
    {
      get => OledFlashOutputActionItem.OledConfigurationParameters.Mode;
      // The nested parameters object is the target, so reflection looks up Mode on it and not on
      // the flash item.
      set => this.SetProperty(OledFlashOutputActionItem.OledConfigurationParameters, nameof(Mode), value);
    }

    public string Message
    {
      get => OledFlashOutputActionItem.OledConfigurationParameters.Message;
      set => this.SetProperty(OledFlashOutputActionItem.OledConfigurationParameters, nameof(Message), value);
    }

    public ushort Duration10ms
    {
      get => OledFlashOutputActionItem.Duration10ms;
      set => this.SetProperty(OledFlashOutputActionItem, nameof(Duration10ms), value);
    }

    public bool ShouldWait
    {
      // True when the Wait flag is set in Options, whatever other flags are present.
      get => OledFlashOutputActionItem.Options.HasFlag(OledFlashOptions.Wait);
      // Stores Wait for true and DoNotWait for false, replacing the whole Options value, and
      // raises change under ShouldWait.
      set => this.SetProperty(OledFlashOutputActionItem, nameof(OledFlashOutputActionItem.Options), value ? OledFlashOptions.Wait : OledFlashOptions.DoNotWait, nameof(ShouldWait));
    }

    public OledFlashOutputAction(OledFlashOutputActionItem oledFlashOutputActionItem)
    {
      OledFlashOutputActionItem = oledFlashOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.OledConfig;
    }

    private string GetOutputDisplayString()
    {
      string mode;
      switch (Mode)
      {
        case OledConfigMode.Blank:
          mode = Resources.DisplayStrings.OledSetOutputBlank;
          break;
        case OledConfigMode.UserMessage:
          // A user message is shown in quotes, so an empty message shows as two quote marks.
          mode = $"\"{Message}\"";
          break;
        case OledConfigMode.DpiValue:
          mode = Resources.DisplayStrings.OledSetOutputDpi;
          break;
        case OledConfigMode.ConfigSet:
          mode = Resources.DisplayStrings.OledSetOutputProfile;
          break;
        case OledConfigMode.Acceleration:
          mode = Resources.DisplayStrings.OledSetOutputForces;
          break;
        case OledConfigMode.Angles:
          mode = Resources.DisplayStrings.OledSetOutputAngles;
          break;
        case OledConfigMode.CubeAnimation:
          mode = Resources.DisplayStrings.OledSetOutputCube;
          break;
        case OledConfigMode.Version:
          mode = Resources.DisplayStrings.OledSetOutputVersion;
          break;
        case OledConfigMode.Test:
          mode = Resources.DisplayStrings.OledSetOutputTest;
          break;
        default:
          // A mode not listed here makes the label getter throw.
          throw new ArgumentOutOfRangeException();
      }

      // Duration10ms counts 10 ms steps, and integer division by 100 gives whole seconds: 250
      // gives 2 and 99 gives 0.
      return string.Format(Resources.DisplayStrings.OledFlashOutputActionLabelFormat, mode, Duration10ms / 100);
    }
  }
}
