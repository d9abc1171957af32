/*
 * Holds the application's five option objects (general, extension, analytics, encryption and
 * sensitive), creating each on first read and loading or saving each from its own file whose path
 * comes from FileManager. LoadOptions runs the free-file migration and then loads the general,
 * extension, analytics and encryption objects in that order. LoadSensitiveOptions is called
 * separately, later, because the sensitive file is decrypted through LocalEncryptionManager. Every
 * save except analytics goes through DoSaveOptionsObject, which copies the current file to a
 * backup, writes, and retries once. A failed load falls back to that backup or to a fresh default.
 * A few properties read the raw option file text by string search, and the TreeView and web
 * browser getters choose between data source shared settings and local options.
 */
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.Settings;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class OptionManager
    {
        public enum IsDevelopmentComputerOverrideValue
        {
            None,
            True,
            False
        }

        /// <summary>
        /// Backing fields for the option objects. Each public property below creates a default
        /// instance when its field is null, so readers get an object even before any load has run.
        /// </summary>
        private static OptionEncryption optionEncryptionInternal;
        private static OptionAnalytics optionAnalyticsInternal;
        private static OptionExtension optionExtensionInternal;
        private static OptionSensitive optionSensitiveInternal;
        private static Option optionsInternal;

        /// <summary>
        /// When true, DoSaveOptionsObject and SaveOptionAnalytics return before writing, so no
        /// option file is changed. In-memory changes made by callers such as ClearLocalLicenseToken
        /// still happen.
        /// </summary>
        public static bool DisableLocalConfigFileSaving { get; set; }

        public static bool AllowMultiInstance
        {
            get
            {
                // Reads the raw file instead of Options, so the value is available before
                // LoadOptions has deserialized anything. A missing file gives false.
                if (!File.Exists(FileManager.CurrentOptionFileName))
                    return false;

                string doc = FileUtils.ReadAllText(FileManager.CurrentOptionFileName);

                // Only the exact attribute text with lowercase true counts. Any other spelling or
                // spacing gives false.
                return doc.IndexOf("AllowMultiInstance=\"true\"") > 0;
            }
        }

        public static bool IsDpiAwareEnabled
        {
            get
            {

                // DisableHDPIAutoScaling=true is DPI aware enabled
                // DisableHDPIAutoScaling=false is DPI aware disabled
                // No flags is DPI aware enabled
                if (File.Exists(FileManager.CurrentOptionFileName))
                {
                    // Raw text search, as in AllowMultiInstance. Because the true tag is checked
                    // first, it wins if both tags appear. A missing file, or neither tag, falls
                    // through to true.
                    string doc = File.ReadAllText(FileManager.CurrentOptionFileName);

                    //DisableHDPIAutoScaling=true is DPI aware enabled
                    if (doc.IndexOf("<DisableHDPIAutoScaling>true") > 0)
                    {
                        return true;
                    }

                    //DisableHDPIAutoScaling=false is DPI aware disabled
                    if (doc.IndexOf("<DisableHDPIAutoScaling>false") > 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public static double UIScaleFactor
        {
            get
            {
                if (File.Exists(FileManager.CurrentOptionFileName))
                {
                    string doc = File.ReadAllText(FileManager.CurrentOptionFileName);

                    // The end tag search starts at startPos, so a closing tag that appears earlier
                    // in the file is not matched.
                    var startPos = doc.IndexOf("<UIScaleFactor>");

                    if (startPos > 0)
                    {
                        var endPos = doc.IndexOf("</UIScaleFactor>", startPos);

                        if (endPos > startPos)
                        {
                            // Takes the text between the tags. "<UIScaleFactor>".Length is 15, so
                            // with startPos 100 and endPos 119 the substring starts at 115 with
                            // length 119-100-15=4, e.g. "1.25".
                            var valueStr = doc.Substring(startPos + "<UIScaleFactor>".Length, endPos - startPos - "<UIScaleFactor>".Length);

                            // Invariant culture makes "1.25" parse as 1.25 even under locales that
                            // use a comma as the decimal separator.
                            if (double.TryParse(valueStr, NumberStyles.Any, CultureInfo.InvariantCulture, out double value))
                                return value;
                        }
                    }
                }
                // A missing file, missing tag, empty value or unparsable number all return 0.0.
                return 0.0;
            }
        }

        /// <summary>
        /// Same tag extraction as UIScaleFactor, done by ReadDoubleOption. Each read opens the file
        /// again, so an Effective*ScaleFactor read touches the file twice: once for the override
        /// flag and once for the chosen factor.
        /// </summary>
        public static double UIAvaloniaScaleFactor => ReadDoubleOption("UIAvaloniaScaleFactor");
        public static double UIGtkScaleFactor => ReadDoubleOption("UIGtkScaleFactor");

        /// <summary>
        /// True only for an exact lowercase true element (see ReadBoolOption).
        /// </summary>
        public static bool OverrideAvaloniaScaling => ReadBoolOption("OverrideAvaloniaScaling");
        public static bool OverrideGtkScaling => ReadBoolOption("OverrideGtkScaling");

        /// <summary>
        /// Returns the scale factor to use for Avalonia UI, respecting the override setting.
        /// </summary>
        public static double EffectiveAvaloniaScaleFactor => OverrideAvaloniaScaling ? UIAvaloniaScaleFactor : UIScaleFactor;

        /// <summary>
        /// Returns the scale factor to use for GTK UI, respecting the override setting.
        /// </summary>
        public static double EffectiveGtkScaleFactor => OverrideGtkScaling ? UIGtkScaleFactor : UIScaleFactor;

        public static OptionEncryption OptionEncryption
        {
            get
            {
                if (optionEncryptionInternal == null)
                {
                    optionEncryptionInternal = new OptionEncryption();
                }

                return optionEncryptionInternal;
            }
            private set => optionEncryptionInternal = value;
        }

        public static OptionAnalytics OptionAnalytics
        {
            get
            {
                if (optionAnalyticsInternal == null)
                {
                    optionAnalyticsInternal = new OptionAnalytics();
                }

                return optionAnalyticsInternal;
            }
            // Unlike the other option properties, this setter is public, so outside code can
            // replace the analytics object.
            set => optionAnalyticsInternal = value;
        }
        public static OptionExtension OptionExtension
        {
            get
            {
                if (optionExtensionInternal == null)
                {
                    optionExtensionInternal = new OptionExtension();
                }

                return optionExtensionInternal;
            }
            private set => optionExtensionInternal = value;
        }
        public static Option Options
        {
            get
            {
                if (optionsInternal == null)
                {
                    optionsInternal = new Option();
                }

                return optionsInternal;
            }
            private set => optionsInternal = value;
        }

        public static OptionSensitive OptionSensitive
        {
            get
            {
                if (optionSensitiveInternal == null)
                {
                    optionSensitiveInternal = new OptionSensitive();
                }

                return optionSensitiveInternal;
            }
            private set => optionSensitiveInternal = value;
        }

        /// <summary>
        /// Set by LoadOptions after the four loaders and the default configuration check.
        /// PreLoadOptions does not set it.
        /// </summary>
        public static bool OptionsLoaded { get; set; }

        /// <summary>
        /// Set by DoLoadOption to the UTC last-write time of the option file before it is read, and
        /// only when that file exists.
        /// </summary>
        public static DateTime OriginalOptionsFileNameDateTime { get; set; }

        private static string StandardOptionsFileName
        {
            get
            {
                // Builds LocalApplicationSubDirectory\ExecutableName. The next line edits this
                // whole combined path, so "Free" is removed anywhere in it, not just in the file
                // name.
                string appDir = FileUtils.Combine(FileManager.LocalApplicationSubDirectory, ApplicationManager.Descriptor.ExecutableName);
                // For example, an executable "AppFree.exe" becomes "App.cfg", under the
                // LocalApplicationData folder.
                appDir = appDir.Replace("Free", string.Empty).Replace(".exe", ".cfg"); //fix for RDM free case problem with some local configuration
                return FileUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appDir);
            }
        }

        public static void BackupCurrentOptionFileName()
        {
            if (!File.Exists(FileManager.CurrentOptionFileName)) return;

            // Overwrites any existing .bak file. When there is no current option file, nothing is
            // copied.
            File.Copy(FileManager.CurrentOptionFileName, FileManager.CurrentOptionFileName + ".bak", true);
        }

        public static void ClearLocalLicenseToken()
        {
            RegistrationManager.Serial = string.Empty;
            RegistrationManager.LicenseDatasourceID = Guid.Empty;
            // Not forced, so the disk write is skipped until the main form is ready. The in-memory
            // serial and ID are cleared either way.
            SaveOptions();
        }

        public static void LoadDefaultOption(BaseConnectionDataSource[] existingDataSources = null)
        {
            if (!File.Exists(FileManager.DefaultConfigurationFileName))
                return;

            try
            {
                // Replaces the current Options with the default configuration file before
                // unpacking. An exception later in this block leaves the new Options in place; the
                // catch only logs.
                Options = LoadOptionFromFile(FileManager.DefaultConfigurationFileName);


                // Must run before the credential loop, because unpacking can reload
                // OptionSensitive, whose DataSources the loop reads.
                UnpackCustomInstaller(Options);

                //Keep credentials from exisiting datasource to migrate installation
                if (OptionExtension.CustomInstallerKeepDatasourceCredentials && existingDataSources != null)
                {
                    foreach (var ds in OptionSensitive.DataSources)
                    {
                        foreach (var existingDS in existingDataSources)
                        {

                            if (existingDS.DatasourceMatches(ds))
                            {
                                // For each sensitive data source, only the first matching existing
                                // data source gets AssignCredentials; break stops the search for
                                // that one.
                                existingDS.AssignCredentials(ds);
                                break;
                            }

                        }


                    }
                }


            }
            catch (Exception ex)
            {
                LogManager.LogSilentError("Unable to load default options:\r\n" + ex);

            }
        }

        public static Option LoadImportOption(string fileName = "")
        {
            if (string.IsNullOrEmpty(fileName))
            {
                // With no file name, the open panel is shown and its callback stores the first
                // selected file in the captured fileName.
                UIService.ShowOpenPanel(FilterConsts.CFG_RDM_FILTER, false, (files) =>
                {
                    if (files.IsNullOrEmpty() == false)
                    {
                        fileName = files[0];
                    }
                });   
            }

            // A chosen file is seen here only if the callback has run by the time ShowOpenPanel
            // returns. Otherwise, or when nothing was chosen, null is returned.
            if (string.IsNullOrEmpty(fileName))
                return null;

            Option options = null;

            try
            {
                options = LoadOptionFromFile(fileName);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                // Load failures are logged and reported to the user, and null is returned instead
                // of throwing.
                UIService.ShowErrorMessage(MsgResources.UnableToLoadOptionFile);
            }

            return options;
        }

        public static void LoadOptions()
        {
            // Free-version files are copied first, so the loaders below read them when the regular
            // files were absent.
            MigrateFreeOptions();
            DoLoadOption();
            DoLoadOptionExtension();
            DoLoadOptionAnalytics();
            // The encryption load also creates and saves a local key when none is stored.
            DoLoadOptionEncryption();
            RegistrationManager.CheckDefaultConfigurationFile();
            OptionsLoaded = true;

            // Applied after loading so the language comes from the file, or from the default or
            // backup if loading failed.
            LocalizationManager.CurrentLanguage = Options.CurrentLanguage;

            try
            {
                ProxyManager.ApplyProxyGlobaly();
            }
            catch (Exception ex)
            {
                // A proxy failure is only logged at debug level and does not stop the rest of
                // startup.
                LogManager.LogDebug(ex);
            }

            // This changes Options in memory only; nothing here saves it.
            if (Options.ForceShowSessionListAtStartup)
                Options.ShowSessionSectionPane = true;

            SerializationManager.UseConnectionLoaderManager = Options.UseConnectionLoaderManager;
        }

        /// <summary>
        /// Must be called after the user is logged
        /// </summary>
        public static void LoadSensitiveOptions()
        {
            // Decrypts the sensitive file through LocalEncryptionManager, so the encryption state
            // must already be ready.
            DoLoadOptionSensitive();

            //if any data source use fingerprint, it requires this state to be part of sensitive options 
            if (OptionSensitive.DataSources.Length > 0)
                LockManager.ProtectWithFingerprint = OptionSensitive.DataSources[0].ProtectWithFingerprint;
        }

        public static void MigrateOptionsToSensitive()
        {
            // Retrieve data sources from Options object
            bool hasProtectWithFingerprint = false;

            // The flag is read before the data sources are moved and excluded.
            if (Options.DataSourcesLegacy.Length > 0)
                hasProtectWithFingerprint = Options.DataSourcesLegacy[0].ProtectWithFingerprint;

            if (Options.EncryptedDataSources != null && !Options.EncryptedDataSources.IsEmpty())
            {
                // create a backup file so the plaintext is not compromized
                try
                {
                    // Copy without overwrite throws if this backup already exists. That exception
                    // is swallowed, like any other copy failure.
                    File.Copy(FileManager.CurrentOptionFileName, FileManager.CurrentOptionFileName + ".migration20211");
                }
                catch (Exception)
                {
                    // but we do not stop the process because it is not critical
                }

                OptionSensitive.DataSources = Options.DataSourcesLegacy;
                LockManager.ProtectWithFingerprint = hasProtectWithFingerprint;
                // The data sources are written to the sensitive file before they are excluded from
                // Options and the main file is saved. Saving is forced so it happens even before
                // the main form is ready.
                SaveOptionsSensitive();

                Options.ExcludeDataSources();
                SaveOptions(true);
            }
        }

        /// <summary>
        /// NO SensitiveOptions or DataSources are Initialized
        /// </summary>
        public static void PreLoadOptions()
        {
            // Loads only the general options and language. There is no free-file migration, no
            // extension, analytics, encryption or sensitive load, and OptionsLoaded is not set.
            DoLoadOption();
            LocalizationManager.CurrentLanguage = Options.CurrentLanguage;
        }

        public static void SaveAllOptions()
        {
            // Each save keeps its own guards. SaveOptions is not forced, so the general file is
            // written only once the main form is ready, and the sensitive save needs
            // LocalEncryptionManager ready.
            SaveOptionsEncryption();
            SaveOptionsSensitive();
            SaveOptions();
            SaveOptionExtension();
            SaveOptionAnalytics();
        }

        public static void SaveOptionAnalytics()
        {
            if (OptionManager.DisableLocalConfigFileSaving)
                return;

            try
            {
                // Writes directly rather than through DoSaveOptionsObject, so there is no backup
                // copy, no retry and no error message. Failures are logged at debug level only.
                SerializationManager.SaveObjectToFile(FileManager.CurrentOptionAnalyticsFileName, OptionAnalytics);

            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }

        public static void SaveOptionExtension()
        {
            // The remembered open-node lists are cleared in memory before saving, so the saved
            // extension file holds none. The clearing happens even when saving is disabled.
            if (Options.CollapseOnClose)
            {
                OptionExtension.OpenedNodeListByDataSource.Clear();
                OptionExtension.OpenedPamVaultNodeListByDataSource.Clear();
            }

            // Silent, so a failed write shows no message.
            DoSaveOptionsObject(FileManager.CurrentOptionExtensionFileName, FileManager.BackupOptionExtensionFileName, OptionExtension, true);

        }

        public static void SaveOptions(bool forceSave = false)
        {
            // Skipped before the main form is ready unless forced. EnsureOptionsExist and
            // MigrateOptionsToSensitive pass true.
            if (!UIService.MainFormReady && !forceSave)
                return;

            DoSaveOptionsObject(FileManager.CurrentOptionFileName, FileManager.BackupOptionFileName, Options);
        }

        public static void SaveOptionsEncryption()
        {
            // Written unencrypted, and not silent, so a failed write shows the save error message.
            DoSaveOptionsObject(FileManager.CurrentOptionEncryptionFileName, FileManager.BackupOptionEncryptionFileName, OptionEncryption);
        }

        public static void SaveOptionsSensitive()
        {
            // Nothing is written until LocalEncryptionManager is ready and a loader has set
            // IsLoaded. A default instance created on first read is therefore not saved over the
            // file.
            if (!LocalEncryptionManager.IsReady || OptionSensitive.IsLoaded == false)
                return;

            // Encrypted with LocalEncryptionManager, matching the decryption in
            // DoLoadOptionSensitive.
            DoSaveOptionsObject(FileManager.CurrentOptionSensitiveFileName, FileManager.BackupOptionSensitiveFileName, OptionSensitive, false, true);
        }

        public static void SetDataSourceToDefault(Guid datasourceID)
        {
            // Every data source is updated. Only those whose ID matches end up default, and an
            // unknown ID leaves none default.
            foreach (BaseConnectionDataSource source in OptionSensitive.DataSources)
            {
                if (source.ID == datasourceID)
                {
                    source.IsDefault = true;
                }

                else
                {
                    source.IsDefault = false;
                }
            }
        }

        public static AIConfiguration ToAIConfiguration()
        {
            // Sets APIKey on the object returned by Clone, taking the key from the sensitive
            // options.
            var options = OptionManager.Options.AI.Clone();

            // A null from Clone is returned as null.
            if (options != null)
            {
                options.APIKey = OptionManager.OptionSensitive.AIApiKey;
            }

            return options;
        }

        private static string ConvertToFreeOptionFileName(string fileName)
        {
            if (fileName == null)
                return null;

            // Only the file name part is changed; the directory is kept.
            string path = System.IO.Path.GetDirectoryName(fileName);
            string file = System.IO.Path.GetFileName(fileName);

            // Every occurrence of the base name is replaced. With base name "Options",
            // "C:\x\Options.cfg" becomes "C:\x\OptionsFree.cfg".
            file = file.Replace(ApplicationManager.Descriptor.OptionBaseFileName, ApplicationManager.Descriptor.OptionBaseFileName + "Free");

            return FileUtils.Combine(path, file);
        }

        private static void DoLoadOption()
        {
            bool doSave = false;

            // Create the folder the options if the doesn't exist.
            if (!Directory.Exists(FileManager.CurrentOptionDirectory))
            {
                Directory.CreateDirectory(FileManager.CurrentOptionDirectory);
            }

            // Fills a missing option file from the other settings location or the root file before
            // it is read.
            EnsureOptionsExist();

            // First check if the option file exist
            if (File.Exists(FileManager.CurrentOptionFileName))
            {
                OriginalOptionsFileNameDateTime = File.GetLastWriteTimeUtc(FileManager.CurrentOptionFileName);

                // Try to load the option.
                try
                {
                    Options = LoadOptionFromFile(FileManager.CurrentOptionFileName);
                }
                // If the file is corrupt we load the backup.
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    // A corrupt file falls back to the backup file, or to a new Option.
                    LoadBackupOption();
                }
            }

            // Check if we need to save after init
            if (InitializeOptions(Options))
                doSave = true;

            if (doSave)
                SaveOptions();
        }

        private static void DoLoadOptionEncryption()
        {
            if (File.Exists(FileManager.CurrentOptionEncryptionFileName))
            {
                try
                {
                    OptionEncryption = (OptionEncryption)SerializationManager.LoadObjectFromFile(FileManager.CurrentOptionEncryptionFileName, typeof(OptionEncryption));
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    LoadBackupOptionEncryption();
                }
            }
            else
            {
                // A missing file goes to the backup loader, which gives a new OptionEncryption
                // when no valid backup exists.
                LoadBackupOptionEncryption();
            }

            if (OptionEncryption.LocalKeyStored == null)
            {
                // A new key is created only when none is stored, and it is saved right away so
                // later runs read the same key.
                OptionEncryption.LocalKeyStored = Managed.GenerateKey(32);
                SaveOptionsEncryption();
            }
        }

        private static void DoLoadOptionAnalytics()
        {
            if (File.Exists(FileManager.CurrentOptionAnalyticsFileName))
            {
                try
                {
                    OptionAnalytics = SerializationManager.LoadObjectFromFileNotNull<OptionAnalytics>(FileManager.CurrentOptionAnalyticsFileName);

                }
                catch (Exception ex)
                {
                    // No backup fallback here. On failure, or when the file is missing, the
                    // analytics object already in memory is kept.
                    LogManager.LogSilentError(ex);
                }
            }
        }

        private static void DoLoadOptionExtension()
        {
            if (File.Exists(FileManager.CurrentOptionExtensionFileName))
            {
                try
                {
                    // Unlike the encryption and sensitive loaders, a missing file keeps the
                    // current object without trying the backup.
                    OptionExtension = (OptionExtension)SerializationManager.LoadObjectFromFile(FileManager.CurrentOptionExtensionFileName, typeof(OptionExtension));

                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    LoadBackupOptionExtension();
                }
            }

            // DoLoadOptionSensitive also assigns this string from the sensitive options on a
            // successful load. When both loads succeed, the later sensitive value is the one left.
            ConnectionOverrideManager.ConnectionLocalOverridesSaverString = OptionExtension.ConnectionLocalOverrides;
        }

        private static void DoLoadOptionSensitive()
        {
            if (File.Exists(FileManager.CurrentOptionSensitiveFileName))
            {
                try
                {
                    // Reads the raw bytes, decrypts them with LocalEncryptionManager, then
                    // deserializes them. A wrong key or corrupt data throws and goes to the backup
                    // loader.
                    OptionSensitive = (OptionSensitive)SerializationManager.LoadObjectFromBytes(LocalEncryptionManager.Decrypt(FileUtils.ReadAllBytes(FileManager.CurrentOptionSensitiveFileName)), typeof(OptionSensitive));
                    OptionSensitive.IsLoaded = true;

                    // Migration runs only on this path. A backup load neither migrates nor sets
                    // the overrides string.
                    MigrateOptionsSensitive(OptionSensitive);
                    ConnectionOverrideManager.ConnectionLocalOverridesSaverString = OptionSensitive.ConnectionLocalOverrides;
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    LoadBackupOptionSensitive();
                }
            }
            else
                LoadBackupOptionSensitive();

            // Runs after every path: a loaded file, a backup or a new instance.
            OptionSensitive.InitializeOptionsSensitive(true);
        }

        private static void DoSaveOptionsObject(string fileName, string backupFileName, object data, bool silent = false, bool encrypt = false)
        {
            // Saving is disabled or there is nothing to write, so the files stay unchanged.
            if (DisableLocalConfigFileSaving)
                return;

            if (data == null)
                return;

            try
            {
                // The file is copied to the backup only when the current file is valid, so a bad
                // file does not replace a good backup. A failed copy is logged and the write still
                // goes ahead.
                if (FileUtils.FileIsValid(fileName))
                {
                    try
                    {
                        File.Copy(fileName, backupFileName, true);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebug(ex);
                    }
                }

                // Encrypted objects are serialized to bytes and encrypted before writing; others
                // are serialized straight to the file.
                if (encrypt)
                    File.WriteAllBytes(fileName, LocalEncryptionManager.Encrypt(SerializationManager.SaveObjectToBytes(data)));
                else
                {
                    SerializationManager.SaveObjectToFile(fileName, data);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access-denied and IO errors are logged. Any other exception type is not caught
                // here and reaches the caller.
                LogManager.LogDebug(ex);
            }
            catch (IOException ex)
            {
                LogManager.LogSilentError(ex);
            }

            // A valid file after the first attempt ends the save.
            if (FileUtils.FileIsValid(fileName))
                return;

            // Reaching this point means the first write left no valid file, so the same write is
            // tried once more, with failures logged at debug level.
            try
            {
                if (encrypt)
                    File.WriteAllBytes(fileName, LocalEncryptionManager.Encrypt(SerializationManager.SaveObjectToBytes(data)));
                else
                {
                    SerializationManager.SaveObjectToFile(fileName, data);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogManager.LogDebug(ex);
            }
            catch (IOException ex)
            {
                LogManager.LogDebug(ex);
            }

            if (silent)
                return;

            // Shown after the retry whatever its outcome, unless the caller asked for a silent
            // save.
            UIService.ShowValidationMessage(MsgResources.ErrorInSave);
        }

        private static void EnsureOptionsExist()
        {
            if (File.Exists(FileManager.CurrentOptionFileName))
                return;

            // Copies the file from the other settings location first, then from the root file. Any
            // other option source copies nothing.
            switch (FileManager.OptionSource)
            {
                case FileManager.OptionSourceEnum.LocalApplicationSettings:
                    if (File.Exists(FileManager.RoamingOptionFileNameRaw))
                        File.Copy(FileManager.RoamingOptionFileNameRaw, FileManager.CurrentOptionFileName);
                    else if (File.Exists(FileManager.RootOptionFileName))
                        File.Copy(FileManager.RootOptionFileName, FileManager.CurrentOptionFileName);
                    break;
                case FileManager.OptionSourceEnum.RoamingApplicationSettings:
                    if (File.Exists(FileManager.LocalOptionFileNameRaw))
                        File.Copy(FileManager.LocalOptionFileNameRaw, FileManager.CurrentOptionFileName);
                    else if (File.Exists(FileManager.RootOptionFileName))
                        File.Copy(FileManager.RootOptionFileName, FileManager.CurrentOptionFileName);
                    break;
            }

            //if roaming config is not set and default config is present set it to default value
            if (!File.Exists(FileManager.CurrentOptionFileName) && (File.Exists(FileManager.DefaultConfigurationFileName)))
            {
                // With no option file but a default configuration present, the default is applied
                // and saved with force, so the file is created even before the main form is ready.
                RegistrationManager.CheckDefaultConfigurationFile();
                SaveOptions(true);
            }
        }

        private static bool InitializeOptions(Option options)
        {
            ApplicationToolManager.AddDefaultApplicationTools();

            bool doSave = false;
            // Runs with false here, before the sensitive file has been loaded.
            // DoLoadOptionSensitive later runs it with true.
            OptionSensitive.InitializeOptionsSensitive(false);

            // We no longer support RDP Mode Both.
            if (options.RDPApplicationIntegrationMode == ApplicationIntegrationMode.Both)
            {
                options.RDPApplicationIntegrationMode = ApplicationIntegrationMode.External;
                doSave = true;
            }

            if (options.DeleteOnStartUp.Count > 0)
            {
                // Duplicates are removed and the list is emptied. Each file that fails to delete
                // is added back so it is tried on the next start. For ["a","a","b"] with b locked,
                // the list ends as ["b"].
                var files = options.DeleteOnStartUp.Distinct().ToArray();
                options.DeleteOnStartUp.Clear();

                foreach (var file in files)
                {
                    try
                    {
                        // File.Delete does not throw for a missing file, so such entries are
                        // dropped from the list.
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                        options.DeleteOnStartUp.Add(file);
                    }
                }

                // Any non-empty list marks options for saving, even if every delete failed.
                doSave = true;
            }

            return doSave;
        }

        private static void LoadBackupOption()
        {
            try
            {
                // A valid backup is deserialized. Otherwise, and on any error, a new Option is
                // used, so Options always ends up set.
                if (FileUtils.FileIsValid(FileManager.BackupOptionFileName))
                    Options = LoadOptionFromFile(FileManager.BackupOptionFileName);
                else
                {
                    Options = new Option();
                    LogManager.LogSilentError("Backup option loaded");
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                Options = new Option();
            }
        }

        private static void LoadBackupOptionEncryption()
        {
            try
            {
                // Same fallback as LoadBackupOption: the backup if valid, otherwise a new
                // OptionEncryption, which DoLoadOptionEncryption then gives a fresh key.
                if (FileUtils.FileIsValid(FileManager.BackupOptionEncryptionFileName))
                {
                    OptionEncryption = (OptionEncryption)SerializationManager.LoadObjectFromFile(FileManager.BackupOptionEncryptionFileName, typeof(OptionEncryption));
                }
                else
                {
                    OptionEncryption = new OptionEncryption();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                OptionEncryption = new OptionEncryption();
            }
        }

        private static void LoadBackupOptionExtension()
        {
            try
            {
                // The backup if valid, otherwise a new OptionExtension.
                if (FileUtils.FileIsValid(FileManager.BackupOptionExtensionFileName))
                {
                    OptionExtension = (OptionExtension)SerializationManager.LoadObjectFromFile(FileManager.BackupOptionExtensionFileName, typeof(OptionExtension));
                }
                else
                {
                    OptionExtension = new OptionExtension();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                OptionExtension = new OptionExtension();
            }
        }

        private static void LoadBackupOptionSensitive()
        {
            try
            {
                if (FileUtils.FileIsValid(FileManager.BackupOptionSensitiveFileName))
                {
                    // The backup is encrypted, so it is decrypted the same way as the main
                    // sensitive file.
                    OptionSensitive = (OptionSensitive)SerializationManager.LoadObjectFromBytes(LocalEncryptionManager.Decrypt(FileUtils.ReadAllBytes(FileManager.BackupOptionSensitiveFileName)), typeof(OptionSensitive));
                    OptionSensitive.IsLoaded = true;
                }
                else
                {
                    OptionSensitive = new OptionSensitive();
                    // Even a fresh empty instance is marked loaded, which lets
                    // SaveOptionsSensitive write it later.
                    OptionSensitive.IsLoaded = true;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                OptionSensitive = new OptionSensitive();
                OptionSensitive.IsLoaded = true;
            }
        }

        private static OptionEncryption LoadEncryptionOptionFromFile(string fileName)
        {
            return (OptionEncryption)SerializationManager.LoadObjectFromFile(fileName, typeof(OptionEncryption));
        }

        private static Option LoadOptionFromFile(string fileName)
        {
            // Exceptions from reading or casting are not caught here. Callers that catch them fall
            // back to a backup or report the error.
            return (Option)SerializationManager.LoadObjectFromFile(fileName, typeof(Option));
        }

        private static OptionSensitive LoadSensitiveOptionFromFile(string fileName)
        {
            return (OptionSensitive)SerializationManager.LoadObjectFromFile(fileName, typeof(OptionSensitive));
        }

        private static void MigrateFreeOptionFile(string fileName)
        {
            string freefile = ConvertToFreeOptionFileName(fileName);

            // Copies only when the regular file is absent and the free one exists. An existing
            // file is never overwritten, and the free file is kept.
            if (!File.Exists(fileName) && File.Exists(freefile))
            {
                File.Copy(freefile, fileName);
            }
        }

        private static void MigrateFreeOptions()
        {
            // the old free version of RDM didn't migrate its configuration file on upgrade
            // it now copies the free file to the non-free file.
            // It does not delete the free file
            MigrateFreeOptionFile(FileManager.CurrentOptionSensitiveFileName);
            // The sensitive, encryption, extension and general files each get the same check.
            MigrateFreeOptionFile(FileManager.CurrentOptionEncryptionFileName);
            MigrateFreeOptionFile(FileManager.CurrentOptionExtensionFileName);
            MigrateFreeOptionFile(FileManager.CurrentOptionFileName);
        }

        private static double ReadDoubleOption(string elementName)
        {
            if (File.Exists(FileManager.CurrentOptionFileName))
            {
                string doc = File.ReadAllText(FileManager.CurrentOptionFileName);

                string startTag = $"<{elementName}>";
                string endTag = $"</{elementName}>";

                var startPos = doc.IndexOf(startTag);
                // Same extraction as UIScaleFactor for any element name. With elementName
                // "UIGtkScaleFactor", the start tag is "<UIGtkScaleFactor>" and its length sets
                // where the value starts.
                if (startPos > 0)
                {
                    var endPos = doc.IndexOf(endTag, startPos);

                    if (endPos > startPos)
                    {
                        var valueStr = doc.Substring(startPos + startTag.Length, endPos - startPos - startTag.Length);

                        if (double.TryParse(valueStr, NumberStyles.Any, CultureInfo.InvariantCulture, out double value))
                            return value;
                    }
                }
            }
            // A missing file, tag or parsable value gives 0.0.
            return 0.0;
        }

        private static bool ReadBoolOption(string elementName)
        {
            if (File.Exists(FileManager.CurrentOptionFileName))
            {
                string doc = File.ReadAllText(FileManager.CurrentOptionFileName);

                // Only the exact element text with lowercase true and no spaces counts. "True" or
                // padded values give false.
                if (doc.IndexOf($"<{elementName}>true</{elementName}>") > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private static void UnpackCustomInstaller(Option options)
        {
            // Runs only when both packed arrays are present; with one missing, nothing is
            // unpacked.
            if (options.OptionEncryptionPacked != null && options.OptionSensitivePacked != null)
            {
                File.WriteAllBytes(FileManager.CurrentOptionEncryptionFileName, options.OptionEncryptionPacked);
                // Packed fields are set to null after writing, so a later save of Options no
                // longer contains them.
                options.OptionEncryptionPacked = null;
                // Loads the encryption file just written, generating and saving a key if it holds
                // none.
                DoLoadOptionEncryption();

                File.WriteAllBytes(FileManager.CurrentOptionSensitiveFileName, options.OptionSensitivePacked);
                options.OptionSensitivePacked = null;

                // The key is set from the unpacked encryption options before the sensitive file is
                // loaded, so decryption uses that key.
                LocalEncryptionManager.Key = OptionEncryption.LocalKeyStored;
                DoLoadOptionSensitive();
            }
        }

        /// <summary>
        /// Write here updated data from previous versions
        /// WE MUST HANDLE DOWNGRADE, data read and write are executed like upgrade
        /// </summary>
        private static void MigrateOptionsSensitive(OptionSensitive optionsSensitive)
        {
            if (optionsSensitive == null || Embedded32Manager.IsEmbedded32)
                return;

            // Skipped when the stored version is at least the running version. Stored "1.2.0" with
            // running "1.3.0" migrates, then stores "1.3.0". A malformed version string makes new
            // Version throw, which DoLoadOptionSensitive catches by loading the backup.
            if (!string.IsNullOrEmpty(optionsSensitive.OptionMigrationVersion) && new Version(optionsSensitive.OptionMigrationVersion) >= new Version(ApplicationManager.Version))
                return;

            DataSourceManager.MigrateDataSources(optionsSensitive.DataSources);

            // Each data source migrates itself after DataSourceManager has handled the array.
            optionsSensitive.DataSources.ForEach(ds => ds.Migrate());

            ConnectionOverrideManager.MigrateLocalOverrideToSensitive();
            optionsSensitive.OptionMigrationVersion = ApplicationManager.Version;
        }

        public static bool CheckDefaultFileForUseNewConfigurationValue()
        {
            if (!File.Exists(FileManager.DefaultConfigurationFileName))
            {
                return false;
            }

            // Reads the default configuration directly. A read or parse failure is not caught and
            // reaches the caller.
            var option = OptionManager.LoadOptionFromFile(FileManager.DefaultConfigurationFileName);

            return option.CustomInstallerUseNewConfiguration;

        }

        public static bool GetTreeViewHideArchivedEntries(ConnectionEngine engine, bool? sharedSettingsSupported = null, UserEntity user = null)
        {
            // A null argument is filled from the engine's data source. Only true uses shared
            // settings; false falls back to the local option.
            sharedSettingsSupported ??= engine.DataSource.SharedSettingsSupported;

            if (sharedSettingsSupported != true)
            {
                return OptionManager.Options.TreeViewHideArchivedEntries;
            }

            return SharedSettingsManager.GetValue<bool>(engine, nameof(TreeViewSettings.TreeViewHideArchivedEntries), user);
        }

        public static bool GetTreeViewHideDisabledEntries(ConnectionEngine engine, bool? sharedSettingsSupported = null, UserEntity user = null)
        {
            // Same choice between shared settings and local options as
            // GetTreeViewHideArchivedEntries.
            sharedSettingsSupported ??= engine.DataSource.SharedSettingsSupported;

            if (sharedSettingsSupported != true)
            {
                return OptionManager.Options.TreeViewHideDisabledEntries;
            }

            return SharedSettingsManager.GetValue<bool>(engine, nameof(TreeViewSettings.TreeViewHideDisabledEntries), user);
        }

        public static bool GetTreeViewHideExpiredEntries(ConnectionEngine engine, bool? sharedSettingsSupported = null, UserEntity user = null)
        {
            // Same choice between shared settings and local options as
            // GetTreeViewHideArchivedEntries.
            sharedSettingsSupported ??= engine.DataSource.SharedSettingsSupported;

            if (sharedSettingsSupported != true)
            {
                return OptionManager.Options.TreeViewHideExpiredEntries;
            }

            return SharedSettingsManager.GetValue<bool>(engine, nameof(TreeViewSettings.TreeViewHideExpiredEntries), user);
        }

        public static WebBrowserExtensionMode GetWebBrowserExtensionMode(ConnectionEngine engine, bool? sharedSettingsSupported = null, UserEntity user = null)
        {
            sharedSettingsSupported ??= engine.DataSource.SharedSettingsSupported;

            // Uses shared settings only when support is exactly true, otherwise the local option.
            var mode = sharedSettingsSupported is true
                ? SharedSettingsManager.GetValue<WebBrowserExtensionMode>(engine, nameof(WebBrowserSettings.WebBrowserExtensionMode), user)
                : OptionManager.Options.WebBrowserExtensionMode;

            // Unknown from either source becomes LaunchExternal, so callers never receive Unknown.
            if (mode == WebBrowserExtensionMode.Unknown)
            {
                return WebBrowserExtensionMode.LaunchExternal;
            }

            return mode;
        }
    }
}
