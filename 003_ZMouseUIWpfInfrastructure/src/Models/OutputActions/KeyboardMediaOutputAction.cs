/*
 * Wraps a keyboard or media key item for binding, exposing the key code and the transition type.
 * The label is the key code followed by an arrow for the transition. The MediaKeyCode setter
 * ignores null, so NullifyKeycode is the only way here to clear the code.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class KeyboardMediaOutputAction : OutputAction
  {
    public readonly KeyboardMediaOutputActionItem KeyboardMediaOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => KeyboardMediaOutputActionItem;

    public override string OutputDisplayString
    {
      get
      {
        // Toggle shows no arrow, KeyUp shows ▲ and any other state shows ▼.
        var transitionIndicator = TransitionType == ButtonState.Toggle ? string.Empty : TransitionType == ButtonState.KeyUp ? "▲" : "▼";
        return $"{MediaKeyCode} {transitionIndicator}";
      }
    }

    public MediaKeyCode MediaKeyCode
    {
      get => KeyboardMediaOutputActionItem.MediaKeyCode;
      set
      {
        // A null coming from a binding is dropped, so the key code already stored stays in place.
        if (value != null)
        {
          this.SetProperty(KeyboardMediaOutputActionItem, nameof(MediaKeyCode), value);
        }
      }
    }

    public ButtonState TransitionType
    {
      get => KeyboardMediaOutputActionItem.ButtonState;
      // The item's property is ButtonState while the exposed name is TransitionType, so both names
      // are passed.
      set => this.SetProperty(KeyboardMediaOutputActionItem, nameof(KeyboardMediaOutputActionItem.ButtonState), value, nameof(TransitionType));
    }

    public KeyboardMediaOutputAction(KeyboardMediaOutputActionItem keyboardMediaOutputActionItem)
    {
      KeyboardMediaOutputActionItem = keyboardMediaOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.KeyboardMediaButton;
    }

    /// <summary>
    /// Writes null to the item directly, bypassing the setter's null check, then raises change so
    /// bound controls refresh.
    /// </summary>
    public void NullifyKeycode()
    {
      KeyboardMediaOutputActionItem.MediaKeyCode = null;
      OnPropertyChanged(nameof(MediaKeyCode));
    }
  }
}
