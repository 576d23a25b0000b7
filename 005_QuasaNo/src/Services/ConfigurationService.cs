/*
 * Holds the application's current configuration and moves it between disk, an import file and the
 * connected mouse. Reads and writes go through the file service, and a failed startup load is
 * replaced by a default user configuration. Importing takes two calls in order:
 * ReadImportConfiguration caches the import file, then LoadImportConfiguration merges the chosen
 * profiles from it into the current profile tree. Saving validates the configuration and asks the
 * mouse service to recompute memory use. It then checks the percentage delivered back through
 * MemoryUsedOnMouseChangedEvent, writes the file and pushes the bytes to a connected mouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuasaNo.Events;
using QuasaNo.Factories;
using QuasaNo.Models;
using QuasaNo.ViewModels;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using log4net;
using ZMouseApi.Results;
using ZMouseConfig;
using ZMouseUI.WpfInfrastructure.Models;
using ZMouseUI.WpfInfrastructure.Resources;
using Configuration = ZMouseUI.WpfInfrastructure.Configuration;

namespace QuasaNo.Services
{
    public class ConfigurationService : IConfigurationService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFileService _fileService;
        private readonly IMouseService _mouseService;
        private readonly IProfileFactory _profileFactory;

        /// <summary>
        /// Set by ReadImportConfiguration and read by LoadImportConfiguration, so the import must
        /// be read before it can be loaded.
        /// </summary>
        private Configuration _importConfiguration;
        /// <summary>
        /// Last percentage of mouse memory that the serialized configuration needs, as published by
        /// MemoryUsedOnMouseChangedEvent; values above 100 stop a save.
        /// </summary>
        private double _memoryPercentageConfigIsUsing;

        public ConfigurationService(IFileService fileService, IEventAggregator eventAggregator, IProfileFactory profileFactory, IMouseService mouseService)
        {
            _fileService = fileService;
            _eventAggregator = eventAggregator;
            _profileFactory = profileFactory;
            _mouseService = mouseService;

            // Subscribing here keeps _memoryPercentageConfigIsUsing in step with the mouse service
            // for as long as this service lives.
            _eventAggregator.GetEvent<MemoryUsedOnMouseChangedEvent>().Subscribe(MemoryUsedOnMouseChanged);
        }

        public Configuration Configuration { get; private set; }

        /// <summary>
        /// A null path means the default config file. The file service has already moved a bad or
        /// too-new file aside before it throws, so both handlers only log and fall back to a
        /// default user configuration. The version case is caught first so it is logged at info
        /// level rather than as an error.
        /// </summary>
        public void LoadConfiguration(string filePath = null)
        {
            try
            {
                Configuration = ReadConfiguration(filePath);
            }
            catch (UserConfigVersionException v)
            {
                Log.Info("Config file too new, default config loaded instead.", v);
                Configuration = new Configuration { UserConfiguration = UserConfiguration.CreateDefaultUserConfiguration() };
            }
            catch (Exception e)
            {
                Log.Error("Bad Config file, default config loaded instead", e);
                Configuration = new Configuration { UserConfiguration = UserConfiguration.CreateDefaultUserConfiguration() };
            }
        }

        /// <summary>
        /// A null path writes to the file service's default config location.
        /// </summary>
        public void WriteConfiguration(string filePath = null)
        {
            if (filePath == null)
            {
                _fileService.WriteConfiguration(Configuration);
            }
            else
            {
                _fileService.WriteConfiguration(Configuration, filePath);
            }
        }

        /// <summary>
        /// Passing isImporting as true keeps a too-new import file in place. Any read error reaches
        /// the caller here instead of being replaced by a default.
        /// </summary>
        public Configuration ReadImportConfiguration(string filePath = null)
        {
            _importConfiguration = ReadConfiguration(filePath, true);
            return _importConfiguration;
        }

        /// <summary>
        /// Merges the profiles in profilesToImport, matched by Id, from the cached import
        /// configuration, looking two levels below the import root. Example: the import root has A
        /// (with A1 and A2) and B (with B1), and the selection is A, A1 and B1. The additions are
        /// [A], the orphans are [B1] because B is unselected, and A2 is pruned from A. If the root
        /// is not selected, the current root receives A (with A1) and B1. When
        /// shouldClearExistingMappings is true, it first loses its own children.
        /// </summary>
        public void LoadImportConfiguration(string filePath, IList<Profile> profilesToImport, bool shouldClearExistingMappings)
        {
            var rootProfile = _profileFactory.Create(Configuration.UserConfiguration.RootProfile, false);
            var importRootProfile = _profileFactory.Create(_importConfiguration.UserConfiguration.RootProfile, false);

            bool IsRootProfile(Profile p) => p.IsRootProfile;

            // Direct children of the import root that were selected.
            var subProfileAdditionsToRoot = importRootProfile.SubProfiles.Where(sp => profilesToImport.Any(p => p.Id == sp.Id)).ToList();
            // Selected grandchildren whose parent was not selected; they are lifted to sit
            // directly under a root.
            var subProfilesOutsideRoot = importRootProfile.SubProfiles.Except(subProfileAdditionsToRoot).SelectMany(p => p.SubProfiles)
                .Where(sp => profilesToImport.Any(p => p.Id == sp.Id)).ToList();

            // ToList takes a snapshot of each collection, so removing from it inside the loop does
            // not break enumeration.
            foreach (var subProfile in subProfileAdditionsToRoot.ToList())
            {
                foreach (var subSubProfile in subProfile.SubProfiles.ToList())
                {
                    if (profilesToImport.All(p => p.Id != subSubProfile.Id))
                    {
                        subProfile.SubProfiles.Remove(subSubProfile);
                    }
                }
            }

            // When the import root itself is selected, the import configuration becomes the
            // current one. Its tree is pruned to the selection and the orphans are attached to its
            // root. The current root's children are attached as well unless
            // shouldClearExistingMappings is set.
            if (profilesToImport.Any(IsRootProfile))
            {
                foreach (var importSubProfile in importRootProfile.SubProfiles.ToList())
                {
                    if (profilesToImport.All(p => p.Id != importSubProfile.Id))
                    {
                        importRootProfile.SubProfiles.Remove(importSubProfile);
                    }
                    else
                    {
                        foreach (var subSubProfile in importSubProfile.SubProfiles.ToList())
                        {
                            if (profilesToImport.All(p => p.Id != subSubProfile.Id))
                            {
                                importSubProfile.SubProfiles.Remove(subSubProfile);
                            }
                        }
                    }
                }

                // Selected children stayed in place during the pruning above, so only the orphans
                // and, optionally, the current children still need adding.
                var currentMappingsNotAlreadyInImportRootProfile = shouldClearExistingMappings
                    ? subProfilesOutsideRoot
                    : rootProfile.SubProfiles.Concat(subProfilesOutsideRoot);
                foreach (var profile in currentMappingsNotAlreadyInImportRootProfile)
                {
                    importRootProfile.SubProfiles.Add(profile);
                }

                // Replaces the current configuration; the early return skips the merge into the
                // current root below.
                Configuration = _importConfiguration;
                return;
            }

            // Here the current configuration stays and receives the selected profiles.
            if (shouldClearExistingMappings)
            {
                foreach (var subProfile in rootProfile.SubProfiles.ToList())
                {
                    rootProfile.SubProfiles.Remove(subProfile);
                }
            }

            foreach (var profile in subProfileAdditionsToRoot.Concat(subProfilesOutsideRoot))
            {
                rootProfile.SubProfiles.Add(profile);
            }
        }

        /// <summary>
        /// Returns false without writing to disk or the mouse when validation still fails after
        /// invalid action mappings are removed, or when the config does not fit in mouse memory.
        /// The file is written before the mouse upload, so the method still returns true when no
        /// mouse is connected. Of the upload results, only ClientException counts as a failure.
        /// </summary>
        public async Task<bool> SaveUserConfigurationAsync()
        {
            try
            {
                Configuration.UserConfiguration.Validate();
            }
            catch (InvalidOperationException)
            {
                // Asks subscribers to strip invalid action mappings, then validates once more;
                // only a second failure is shown to the user.
                _eventAggregator.GetEvent<RemoveInvalidActionMappingsRequestedEvent>().Publish();
                try
                {
                    Configuration.UserConfiguration.Validate();
                }
                catch (InvalidOperationException e)
                {
                    _eventAggregator.GetEvent<MessageNotificationInteractionRequestedEvent>().Publish(new Notification()
                    {
                        Title = DisplayStrings.InvalidConfigurationWarningTitle,
                        Content = string.Format(DisplayStrings.InvalidConfigurationWarningText, e.Message)
                    });
                    return false;
                }
            }

            await _mouseService.UpdateMouseMemoryUsed(Configuration.UserConfiguration.GetBytes().ToArray());
            // Reads the percentage delivered to MemoryUsedOnMouseChanged; a value above 100 means
            // the configuration is larger than the mouse can hold.
            if (_memoryPercentageConfigIsUsing > 100)
            {
                Log.Error("Config was too large for available mouse memory");
                return false;
            }

            WriteConfiguration();
            // The bytes are taken again after the file write and sent only when a mouse is
            // connected.
            var configBytes = Configuration.UserConfiguration.GetBytes().ToArray();
            if (_mouseService.IsMouseConnected)
            {
                var result = await _mouseService.SetRamConfigData(configBytes);
                Log.Info($"Saved user config to mouse with result: {Enum.GetName(typeof(GeneralControlResult), result.Result)}");
                if (result.Result == GeneralControlResult.ClientException)
                {
                    Log.Error("ClientException saving user config to mouse", result.Exception);
                    return false;
                }
            }

            return true;
        }

        public async Task UpdateMouseMemoryUsed()
        {
            await _mouseService.UpdateMouseMemoryUsed(Configuration.UserConfiguration.GetBytes().ToArray());
        }

        private void MemoryUsedOnMouseChanged(double percentage)
        {
            _memoryPercentageConfigIsUsing = percentage;
        }

        /// <summary>
        /// A null path selects the file service's default config path.
        /// </summary>
        private Configuration ReadConfiguration(string filePath, bool isImporting = false)
        {
            return filePath == null ? _fileService.ReadConfiguration(isImporting) : _fileService.ReadConfiguration(filePath, isImporting);
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
