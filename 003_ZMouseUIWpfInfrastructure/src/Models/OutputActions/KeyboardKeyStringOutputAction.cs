/*
 * Wraps a keyboard key-string item for binding; KeyString passes through to the item and the label
 * puts the key-code category text before it.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
  public class KeyboardKeyStringOutputAction : OutputAction
  {
    public readonly KeyboardKeyStringOutputActionItem KeyboardKeyStringOutputActionItem;
    public override OutputActionItem SpecificOutputActionItem => KeyboardKeyStringOutputActionItem;

    /// <summary>
    /// An empty KeyString still gives the category text and the colon.
    /// </summary>
    public override string OutputDisplayString => $"{Resources.DisplayStrings.KeyCodeCategoryTextString}: {KeyString}";

    public string KeyString
    {
      get => KeyboardKeyStringOutputActionItem.KeyString;
      set => this.SetProperty(KeyboardKeyStringOutputActionItem, nameof(KeyString), value);
    }

    public KeyboardKeyStringOutputAction(KeyboardKeyStringOutputActionItem keyboardKeyStringOutputActionItem)
    {
      KeyboardKeyStringOutputActionItem = keyboardKeyStringOutputActionItem;
      DesiredOutputActionTypeId = OutputActionTypeId.KeyboardKeyString;
    }
  }
}
