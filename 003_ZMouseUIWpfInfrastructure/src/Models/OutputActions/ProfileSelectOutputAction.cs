/*
 * Exposes a profile select output item for binding, presenting its SelectionType and deriving the
 * label from it. Only five selection types have a label: Next, Previous, JumpToParent,
 * JumpToSubProfile and Index.
 */
using System;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;

namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class ProfileSelectOutputAction : OutputAction
    {
        public readonly ProfileSelectOutputActionItem ProfileSelectOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => ProfileSelectOutputActionItem;

        public override string OutputDisplayString => GetOutputDisplayString();

        public SelectionType SelectionType
        {
            get { return ProfileSelectOutputActionItem.SelectionType; }
            set
            {
                // The setter accepts every enum value, including ones the label switch rejects, so
                // an unlabelled type can be stored and only fails once the label is read.
                SetProperty(ProfileSelectOutputActionItem, () => ProfileSelectOutputActionItem.SelectionType, value);
            }
        }

        public ProfileSelectOutputAction(ProfileSelectOutputActionItem profileSelectOutputActionItem)
        {
            ProfileSelectOutputActionItem = profileSelectOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.ProfileSelect;
        }

        private string GetOutputDisplayString()
        {
            // None, All, Active and Zero, and any value outside the listed cases, make reading
            // OutputDisplayString throw ArgumentOutOfRangeException. This wrapper can only be
            // displayed while the item holds one of the five labelled types.
            switch (SelectionType)
            {
                case SelectionType.None:
                    throw new ArgumentOutOfRangeException();
                case SelectionType.Next:
                    return ZMouseUI.WpfInfrastructure.Resources.DisplayStrings.ProfileSelectionTypeNext;
                case SelectionType.Previous:
                    return ZMouseUI.WpfInfrastructure.Resources.DisplayStrings.ProfileSelectionTypePrevious;
                case SelectionType.JumpToParent:
                    return ZMouseUI.WpfInfrastructure.Resources.DisplayStrings.ProfileSelectOutputParentProfileLabel;
                case SelectionType.JumpToSubProfile:
                    return ZMouseUI.WpfInfrastructure.Resources.DisplayStrings.ProfileSelectOutputSubProfileLabel;
                case SelectionType.Index:
                    // Index shows a fixed label with no index number in it.
                    return ZMouseUI.WpfInfrastructure.Resources.DisplayStrings.ProfileSelectionTypeIndex;
                case SelectionType.All:
                    throw new ArgumentOutOfRangeException();
                case SelectionType.Active:
                    throw new ArgumentOutOfRangeException();
                case SelectionType.Zero:
                    throw new ArgumentOutOfRangeException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
