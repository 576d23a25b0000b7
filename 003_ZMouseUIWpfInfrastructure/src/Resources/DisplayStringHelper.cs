/*
 * Looks up a display string by key, creating a fresh ResourceManager over DisplayStrings on every
 * call.
 */
using System.Resources;

namespace ZMouseUI.WpfInfrastructure.Resources
{
    public static class DisplayStringHelper
    {
        public static string GetString(string key)
        {
            var resources = new ResourceManager(typeof(DisplayStrings));

            return resources.GetString(key);
        }
    }
}
