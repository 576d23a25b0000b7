/*
 * Declares the two ways a profile is created: empty from a name, or from a configuration group
 * item, optionally marked as root.
 */
using ZMouseConfig.Items;
using QuasaNo.Models;

namespace QuasaNo.Factories
{
    public interface IProfileFactory
    {
        QuasaNo.Models.Profile Create(string name);
        QuasaNo.Models.Profile Create(UserConfigurationGroupItem userConfigurationGroupItem, bool isRootProfile = false);
    }
}
