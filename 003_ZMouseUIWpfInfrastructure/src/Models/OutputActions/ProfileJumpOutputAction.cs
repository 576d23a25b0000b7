/*
 * Exposes a profile jump output item for binding, presenting its ProfileJumpId and labelling the
 * action with that id's ProfileName.
 */
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure.Resources;
namespace ZMouseUI.WpfInfrastructure.Models.OutputActions
{
    public class ProfileJumpOutputAction : OutputAction
    {
        public readonly ProfileJumpOutputActionItem ProfileJumpOutputActionItem;
        public override OutputActionItem SpecificOutputActionItem => ProfileJumpOutputActionItem;

        /// <summary>
        /// ProfileName is read on every access, so the label tracks whichever id is currently set.
        /// </summary>
        public override string OutputDisplayString => string.Format(Resources.DisplayStrings.ProfileJumpOutputActionLabelFormat, ProfileJumpId.ProfileName);

        public ProfileJumpId ProfileJumpId
        {
            get { return ProfileJumpOutputActionItem.ProfileJumpId; }
            set
            {
                // A null assignment is ignored and the previous id is kept. The label dereferences
                // ProfileJumpId and would throw NullReferenceException if the id were null.
                if (value != null)
                {
                    SetProperty(ProfileJumpOutputActionItem, () => ProfileJumpOutputActionItem.ProfileJumpId, value);
                }
            }
        }
        public ProfileJumpOutputAction(ProfileJumpOutputActionItem profileJumpOutputActionItem)
        {
            ProfileJumpOutputActionItem = profileJumpOutputActionItem;
            DesiredOutputActionTypeId = OutputActionTypeId.ProfileJump;
        }

    }
}
