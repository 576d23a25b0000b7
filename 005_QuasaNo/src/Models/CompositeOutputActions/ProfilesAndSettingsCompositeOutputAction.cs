/*
 * Combines profile selection, profile jump and IMU angle zeroing into one composite. SelectionType
 * acts as the switch: it writes the mode into ProfileSelectOutputAction, points
 * SelectedOutputAction at the select or jump action, and rebuilds Outputs. ProfileJumpIds supplies
 * the jump targets and keeps the jump action on an entry from that list.
 */
using System.Collections.Generic;
using System.Linq;
using ZMouseConfig;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.SubTypes;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class ProfilesAndSettingsCompositeOutputAction : CompositeOutputAction
    {
        private ImuAnglesZeroOutputAction _imuAnglesZeroOutputAction;
        private List<KeyValuePair<string, ProfileJumpId>> _profileJumpIds;
        private ProfileJumpOutputAction _profileJumpOutputAction;
        private ProfileSelectOutputAction _profileSelectOutputAction;

        public ProfileJumpOutputAction ProfileJumpOutputAction
        {
            get => _profileJumpOutputAction;
            set => SetOutputActionProperty(ref _profileJumpOutputAction, value);
        }

        public ProfileSelectOutputAction ProfileSelectOutputAction
        {
            get => _profileSelectOutputAction;
            set => SetOutputActionProperty(ref _profileSelectOutputAction, value);
        }

        public ImuAnglesZeroOutputAction ImuAnglesZeroOutputAction
        {
            get => _imuAnglesZeroOutputAction;
            set => SetOutputActionProperty(ref _imuAnglesZeroOutputAction, value);
        }

        public SelectionType SelectionType
        {
            // Reads and writes go straight to ProfileSelectOutputAction, so it must be set first;
            // the Jump mode is stored there as well.
            get => ProfileSelectOutputAction.SelectionType;
            set
            {
                ProfileSelectOutputAction.SelectionType = value;
                // Next, Previous, Delta and Set all use the select action. Any other value except
                // Jump only updates the stored mode and leaves the selection and Outputs
                // unchanged.
                if (value == SelectionType.Next || value == SelectionType.Previous || value == SelectionType.Delta || value == SelectionType.Set)
                {
                    ProfileSelectOutputAction.SelectionType = value;
                    SelectedOutputAction = ProfileSelectOutputAction;
                    UpdateOutputs();
                }
                else if (SelectionType == SelectionType.Jump)
                {
                    SelectedOutputAction = ProfileJumpOutputAction;
                    UpdateOutputs();
                }
            }
        }

        public List<KeyValuePair<string, ProfileJumpId>> ProfileJumpIds
        {
            get => _profileJumpIds;
            set
            {
                SetProperty(ref _profileJumpIds, value);
                // Keeps the current jump target when the new list has an entry with the same
                // profile and sub-profile index. If none matches, FirstOrDefault gives a default
                // pair whose Value is null, and the first entry is taken instead, which throws on
                // an empty list.
                ProfileJumpOutputAction.ProfileJumpId = _profileJumpIds.FirstOrDefault(pji => pji.Value.ProfileIndex == ProfileJumpOutputAction.ProfileJumpId.ProfileIndex && pji.Value.SubProfileIndex == ProfileJumpOutputAction.ProfileJumpId.SubProfileIndex).Value
                                                        ?? _profileJumpIds.First().Value;
            }
        }

        public override UiConstants.UserOutputType UserOutputType => UiConstants.UserOutputType.ProfilesAndSettings;

        public ProfilesAndSettingsCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping)
        {
        }

        protected override void UpdateOutputs()
        {
            Outputs = new List<KeyValuePair<string, OutputAction>>
            {
                ProfileSelectOutputAction.SelectionType == SelectionType.Jump ?
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionProfileSelectLabel, ProfileJumpOutputAction) :
                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionProfileSelectLabel, ProfileSelectOutputAction),

                new KeyValuePair<string, OutputAction>(DisplayStrings.CompositeOutputActionImuAnglesZero, ImuAnglesZeroOutputAction),
            };
        }
    }
}
