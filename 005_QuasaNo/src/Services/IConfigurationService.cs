/*
 * Declares loading, writing, importing and saving of the current configuration, plus a
 * memory-usage update; most file paths default to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZMouseUI.WpfInfrastructure;

namespace QuasaNo.Services
{
    public interface IConfigurationService
    {
        Configuration Configuration { get; }
        void LoadConfiguration(string filePath = null);
        void WriteConfiguration(string filePath = null);
        Configuration ReadImportConfiguration(string filePath = null);
        /// <summary>
        /// Import needs an explicit path and the chosen profiles, and a flag decides whether
        /// existing mappings are cleared.
        /// </summary>
        void LoadImportConfiguration(string filePath, IList<Models.Profile> profilesToImport, bool shouldClearExistingMappings);
        Task<bool> SaveUserConfigurationAsync();
        Task UpdateMouseMemoryUsed();
    }
}
