/*
 * Declares the profile store: all, parent, root and global-default profiles, the active, selected
 * and add-parent profiles, and profile jump identifiers. Profiles and jump ids are held as lists
 * of string-keyed pairs, so order is kept and the type itself does not force keys to be unique.
 */
using System.Collections.Generic;
using QuasaNo.Models;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;
using ZMouseUI.WpfInfrastructure;

namespace QuasaNo.Services
{
    public interface IProfileService
    {
        Profile ActiveProfile { get; }
        /// <summary>
        /// The profile lists are settable, so callers can replace a whole list at once rather than
        /// only change its entries.
        /// </summary>
        List<KeyValuePair<string, Profile>> AllProfiles { get; set; }
        ActionMapping ConfigSetActionMapping { get; }
        List<KeyValuePair<string, Profile>> ParentProfiles { get; set; }
        Profile GlobalDefaults { get; }
        bool IsRootProfileActive { get; }
        List<KeyValuePair<string, ProfileJumpId>> ProfileJumpIds { get; set; }
        Profile RootProfile { get; }
        Profile SelectedAddProfileParent { get; }
        Profile SelectedProfile { get; }
        void AddProfile(string profileName);
        /// <summary>
        /// Takes a whole configuration to apply to the profile state.
        /// </summary>
        void ApplyConfiguration(Configuration configuration);
        Models.Profile Create(ZMouseConfig.Items.UserConfigurationGroupItem userConfigurationGroupItem, bool isRootProfile = false);
        Models.Profile Create(string profileName);
        Profile GetParentProfile(Profile profile);
        void SelectProfile(Profile profile);
        void SetActiveProfile(Profile activeProfile);
        void SetSelectedAddProfileParent(Profile selectedAddProfileParent);
        void UpdateProfileJumpIds();
        /// <summary>
        /// Names are checked relative to a parent profile, so the same name can be judged
        /// differently under different parents.
        /// </summary>
        bool IsValidProfileName(string profileName, Profile parentProfile);
        /// <summary>
        /// Has an event-handler signature, taking a sender and ProfileJumpParameters.
        /// </summary>
        void ZeeMouseProfileChanged(object sender, ProfileJumpParameters e);
    }
}
