/*
 * Adapts a DPI-select item to the UI. SelectionType decides how the single stored Value is read:
 * as a step, as an absolute DPI in hundreds, or as a zero-based level index. The display string
 * formats Value to match the selection. When the selection moves into a different group, Value is
 * reset to that group's default before the new type is stored.
 */
using System;
using System.Collections.Generic;
using ZMouseConfig;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseUI.WpfInfrastructure.Resources;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class DpiSelectOutputAction:OutputAction
    {
        public readonly DpiSelectOutputActionItem DpiSelectOutputActionItem;        

        public override ZMouseConfig.Items.OutputActionItem SpecificOutputActionItem => DpiSelectOutputActionItem;
        public override string OutputDisplayString => GetOutputDisplayString();

        public SelectionType SelectionType
        {
            get { return DpiSelectOutputActionItem.SelectionType; }
            set
            {
                // Resets happen only when crossing groups. Going from SetTo to Use sets Value to
                // Constants.DpiIncrementDefault, while going from Use to UseInReverse keeps the
                // current Value. Switching to UseSelect or UseSelectInReverse resets nothing.
                if ((value == SelectionType.Use || value == SelectionType.UseInReverse) &&
                    (DpiSelectOutputActionItem.SelectionType != SelectionType.Use &&
                    DpiSelectOutputActionItem.SelectionType != SelectionType.UseInReverse))
                    Value = Constants.DpiIncrementDefault;
                else if ((value == SelectionType.SetTo) && (DpiSelectOutputActionItem.SelectionType != SelectionType.SetTo))
                    Value = Constants.DpiDefault;
                else if ((value == SelectionType.SelectLevel) && (DpiSelectOutputActionItem.SelectionType != SelectionType.SelectLevel))
                    Value = 0;

                // The type is stored after Value is reset, so the item never holds the new type
                // together with the old group's value.
                SetProperty(DpiSelectOutputActionItem, nameof(DpiSelectOutputActionItem.SelectionType), value);
            }
        }

        /// <summary>
        /// Value is stored as a byte. The setter's Convert.ToByte throws OverflowException for
        /// values above 255, and the getter only widens the byte.
        /// </summary>
        public ushort Value
        {
            get { return Convert.ToUInt16(DpiSelectOutputActionItem.Value); }
            set { SetProperty(DpiSelectOutputActionItem, nameof(DpiSelectOutputActionItem.Value), Convert.ToByte(value)); }
        }

        /// <summary>
        /// A new list of step choices is built on each read.
        /// </summary>
        public List<int> DpiIncrements => new List<int> { 100, 200, 300, 400, 500 };

        /// <summary>
        /// This list is not filled here and stays null until a caller assigns it.
        /// </summary>
        private List<ushort> _dpiLevels = null;
        public List<ushort> DpiLevels
        {
            get => _dpiLevels;
            set => SetProperty(ref _dpiLevels, value);
        }

        public DpiSelectOutputAction(DpiSelectOutputActionItem dpiSelectOutputActionItem)
        {
            DpiSelectOutputActionItem = dpiSelectOutputActionItem;            
            DesiredOutputActionTypeId = OutputActionTypeId.DpiSelect;

        }

        private string GetOutputDisplayString()
        {
            switch (SelectionType)
            {
                case SelectionType.UseSelect:
                    return DisplayStrings.DpiSelectOutputNextLevelLabel;
                case SelectionType.UseSelectInReverse:
                    return DisplayStrings.DpiSelectOutputPreviousLevelLabel;
                // None and GetActual have no display text, so asking for one throws.
                case SelectionType.None:
                    throw new ArgumentOutOfRangeException();
                case SelectionType.GetActual:
                    throw new ArgumentOutOfRangeException();
                case SelectionType.SelectLevel:
                    // The level index is shown one-based, so Value 0 displays as level 1.
                    return string.Format(DisplayStrings.DpiSelectOutputLevelLabel, Value + 1);
                case SelectionType.SetTo:
                    // Value is in hundreds of DPI, so Value 16 displays as 1600.
                    return string.Format(DisplayStrings.DpiSelectOutputSetLabel, Value * 100);
                case SelectionType.Use:
                    return string.Format(DisplayStrings.CompositeOutputActionDpiSelectLabel, Value * 100);
                case SelectionType.UseInReverse:
                    // The reverse step is shown with a minus sign, so Value 2 displays as -200.
                    return string.Format(DisplayStrings.CompositeOutputActionDpiSelectLabel, string.Format("-{0}",Value * 100));
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
