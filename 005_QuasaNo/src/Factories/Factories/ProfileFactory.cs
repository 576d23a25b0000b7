/*
 * Creates Profile objects by resolving them from the Unity container and attaching a
 * UserConfigurationGroupItem. The name overload wraps the name in a new item and creates a
 * non-root profile. The item overload can mark the profile as root, which replaces its name with
 * the display string for the root profile.
 */
using Microsoft.Practices.Unity;
using QuasaNo.Models;
using ZMouseConfig.Items;
using ZMouseUI.WpfInfrastructure.Resources;

namespace QuasaNo.Factories.Factories
{
    public class ProfileFactory : IProfileFactory
    {
        private readonly IUnityContainer _container;
        public ProfileFactory(IUnityContainer container)
        {
            _container = container;
        }

        public Profile Create(string name)
        {
            var userConfigurationGroupItem = new UserConfigurationGroupItem
            {
                Name = name
            };

            // Profiles created from a name alone are never root profiles.
            return Create(userConfigurationGroupItem, false);
        }

        public Profile Create(UserConfigurationGroupItem userConfigurationGroupItem, bool isRootProfile = false)
        {
            var profile = _container.Resolve<Profile>();
            profile.UserConfigurationGroupItem = userConfigurationGroupItem;
            
            // The item is assigned first, and for a root profile the name set here comes after it,
            // so the root display name applies whatever the item's name was.
            if (isRootProfile)
            {
                profile.Name = DisplayStrings.RootProfileName;
                profile.IsRootProfile = true;
            }

            return profile;
        }
    }
}
