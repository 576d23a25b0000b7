/*
 * Declares file persistence for configurations and channel settings; configuration reads and
 * writes each come with and without an explicit path.
 */
using QuasaNo.Models;
using ZMouseUI.WpfInfrastructure;

namespace QuasaNo.Services
{
    public interface IFileService
    {
        void WriteConfiguration(Configuration configuration);
        void WriteConfiguration(Configuration configuration, string filePath);
        /// <summary>
        /// The isImporting flag separates reads done for an import from ordinary loads.
        /// </summary>
        Configuration ReadConfiguration(bool isImporting);
        Configuration ReadConfiguration(string filePath, bool isImporting);
        /// <summary>
        /// Deletion takes no path, so it acts on whatever location the implementation uses by
        /// default.
        /// </summary>
        void DeleteConfiguration();
        void CopyStarterMappingsToDocumentsFolder();
        ChannelSetting ReadChannelFile();
        void SaveChannelFile(ChannelSetting channelSetting);
    }
}
