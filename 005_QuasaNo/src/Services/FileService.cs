/*
 * Maps the settings files onto the file system and reads and writes them. The user configuration
 * and channel settings live in a private folder under local application data. Starter mappings and
 * too-new configs that are moved aside go to a public folder under the user's personal folder.
 * ReadConfiguration returns a default configuration for a missing file. On a failed read it moves
 * the file aside, notifies the user through the event aggregator and rethrows, leaving the
 * fallback to the caller. Channel settings are stored as JSON.
 */
using System;
using System.IO;
using System.Reflection;
using QuasaNo.Events;
using QuasaNo.Models;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using log4net;
using ZMouseConfig;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models;
using ZMouseUI.WpfInfrastructure.Resources;
using Configuration = ZMouseUI.WpfInfrastructure.Configuration;

namespace QuasaNo.Services
{
    public class FileService : IFileService
    {
        private readonly IEventAggregator _eventAggregator;

        public static string PublicTelbedexSettingsFolderPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DisplayStrings.TelbedexSettingsFolderName);

        /// <summary>
        /// A shortened path for display only: the last segment of the personal folder joined to the
        /// settings folder name, not a usable file system path.
        /// </summary>
        public static string PublicTelbedexSettingsFolderDisplayString
        {
            get
            {
                var userName = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).Name;
                return Path.Combine(userName, DisplayStrings.TelbedexSettingsFolderName);
            }
        }

        public static string TelbedexSettingsFolderPath =>
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                DisplayStrings.TelbedexFolderName,
                DisplayStrings.TelbedexSettingsFolderName);

        /// <summary>
        /// The default config location, used by the write and read overloads that take no path.
        /// </summary>
        private static string ConfigFilePath => Path.Combine(TelbedexSettingsFolderPath, DisplayStrings.FileNameForConfig);

        private static string ChannelTokenFilePath => Path.Combine(TelbedexSettingsFolderPath, DisplayStrings.FileNameForChannelSettings);

        public static string StarterMappingsFilePath => Path.Combine(PublicTelbedexSettingsFolderPath, DisplayStrings.FileNameForStarterMappings);

        public FileService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void WriteConfiguration(Configuration configuration)
        {
            WriteConfiguration(configuration, ConfigFilePath);
        }

        /// <summary>
        /// Creates the target folder if needed, then overwrites the file with the user
        /// configuration serialized under the current compatibility version.
        /// </summary>
        public void WriteConfiguration(Configuration configuration, string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));

            var fileContents = UserConfiguration.Serialize(configuration.UserConfiguration, UiConstants.ConfigCompatibilityVersion.ToString());
            File.WriteAllText(filePath, fileContents);
        }

        public Configuration ReadConfiguration(bool isImporting)
        {
            return ReadConfiguration(ConfigFilePath, isImporting);
        }

        /// <summary>
        /// A missing file gives a default configuration rather than an error.
        /// </summary>
        public Configuration ReadConfiguration(string filePath, bool isImporting)
        {
            if (!File.Exists(filePath))
            {
                return new Configuration { UserConfiguration = UserConfiguration.CreateDefaultUserConfiguration() };
            }

            var configFileContents = File.ReadAllText(filePath);
            try
            {
                // Starts at the default version, so a file whose deserialization leaves it
                // untouched is treated as that version.
                string version = UiConstants.ConfigCompatibilityVersionDefault.ToString();
                var config = UserConfiguration.Deserialize(configFileContents, ref version);
                // Version.TryParse needs at least two dotted parts. A dotted value such as "2.1"
                // therefore counts as an old-driver version and is mapped to its constant. A plain
                // integer such as "7" fails this parse and goes on to int.Parse unchanged.
                if (Version.TryParse(version, out var newVersion))
                {
                    version = UiConstants.ConfigCompatibilityVersionForOldDriverVersions.ToString();
                }

                // A version above the current compatibility version means the file is too new. A
                // version that int.Parse cannot read throws FormatException here and is handled as
                // an invalid file.
                if (int.Parse(version) > UiConstants.ConfigCompatibilityVersion)
                {
                    throw new UserConfigVersionException();
                }

                return new Configuration
                {
                    UserConfiguration = config
                };
            }
            catch (Exception e)
            {
                // A too-new file is moved to the public folder only when not importing, so an
                // import file stays where it is; any other failure renames the file as invalid. In
                // every case the original exception is rethrown with its stack intact.
                if (e is UserConfigVersionException)
                {
                    if (!isImporting)
                    {
                        RenameConfigWithVersionAheadOfDriver(filePath);
                    }
                }
                else
                {
                    InvalidateConfig(filePath);
                }

                throw;
            }
        }

        /// <summary>
        /// Renames the file in place by appending the invalid label and a sortable local timestamp,
        /// with colons turned into dashes because Windows file names cannot contain colons. It then
        /// tells the user the new path.
        /// </summary>
        private void InvalidateConfig(string filePath)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            var newFilePath = filePath.Replace(
                fileNameWithoutExtension,
                fileNameWithoutExtension + DisplayStrings.InvalidLabel + DateTime.Now.ToString("s").Replace(":", "-"));
            File.Move(filePath, newFilePath);
            _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(new Notification
            {
                Title = DisplayStrings.InvalidConfigurationWarningTitle,
                Content = $"{DisplayStrings.InvalidConfigurationLoadedWarningText} {newFilePath}"
            });
            Log.Info($"Created new config file at {newFilePath}");
        }

        /// <summary>
        /// Moves the file into the public settings folder under a name built from the resource
        /// format and a yy-MM-dd date, keeping the original extension. After the move, a read of
        /// the old path finds no file and returns a default configuration.
        /// </summary>
        private void RenameConfigWithVersionAheadOfDriver(string filePath)
        {
            var newFilePath = Path.Combine(
                PublicTelbedexSettingsFolderPath,
                string.Format(DisplayStrings.ConfigVersionAheadFileName, DateTime.Now.ToString("yy-MM-dd")));
            newFilePath = Path.ChangeExtension(newFilePath, Path.GetExtension(filePath));
            File.Move(filePath, newFilePath);

            _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(new Notification
            {
                Title = string.Empty,
                Content = $"{DisplayStrings.ConfigVersionAheadWarningText} {newFilePath}"
            });
            Log.Info($"Created new config file at {newFilePath}");
        }

        public void DeleteConfiguration()
        {
            File.Delete(ConfigFilePath);
        }

        /// <summary>
        /// Copies the starter mappings shipped beside the entry assembly into the public folder,
        /// overwriting an earlier copy. It does nothing when the assembly's folder is blank or the
        /// file is absent.
        /// </summary>
        public void CopyStarterMappingsToDocumentsFolder()
        {
            var exeDirPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            if (string.IsNullOrWhiteSpace(exeDirPath))
            {
                return;
            }

            var starterMappings = Path.Combine(exeDirPath, DisplayStrings.FileNameForStarterMappings);
            if (File.Exists(starterMappings))
            {
                Directory.CreateDirectory(PublicTelbedexSettingsFolderPath);
                File.Copy(starterMappings, StarterMappingsFilePath, true);
            }
        }

        /// <summary>
        /// A missing file yields a new ChannelSetting instead of an error.
        /// </summary>
        public ChannelSetting ReadChannelFile()
        {
            if (!File.Exists(ChannelTokenFilePath))
            {
                return new ChannelSetting();
            }

            return JsonConvert.DeserializeObject<ChannelSetting>(File.ReadAllText(ChannelTokenFilePath));
        }

        public void SaveChannelFile(ChannelSetting channelSetting)
        {
            // Creates the folder first, since WriteAllText does not create directories.
            Directory.CreateDirectory(Path.GetDirectoryName(ChannelTokenFilePath));
            var json = JsonConvert.SerializeObject(channelSetting);
            File.WriteAllText(ChannelTokenFilePath, json);
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
