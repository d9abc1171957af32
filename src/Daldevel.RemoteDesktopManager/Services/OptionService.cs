/*
 * Exposes the application's option settings through IOptionService by forwarding every member to
 * the static OptionManager. OptionManager's Options, OptionExtension, OptionAnalytics,
 * OptionEncryption and OptionSensitive objects hold all of the state. Each getter reads those
 * objects afresh on every call, so this class caches nothing and every instance sees the same
 * values. The setters shown only assign into those objects and call no Save method, so any
 * persisting is left to a separate Save call, such as SaveOptions after changing PingTimeout. The
 * cloaked-folder and tree-view queries choose between local options and per-user shared settings,
 * and ToAIConfiguration combines the AI settings with the sensitive API key.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public partial class OptionService : Daldevel.RemoteDesktopManager.Services.IOptionService
{
    /// <summary>
    /// Read-only here; the value can only be changed through OptionManager.Options itself.
    /// </summary>
    public bool CheckForUpdateIncludeBeta
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CheckForUpdateIncludeBeta;
        }
    }

    /// <summary>
    /// Assigns straight into OptionManager.Options with no validation and no save here, so a caller
    /// that changes the update type must call SaveOptions itself to keep the change.
    /// </summary>
    public Daldevel.RemoteDesktopManager.AutoUpdateType CheckForUpdateType
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CheckForUpdateType;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CheckForUpdateType = value;
        }
    }

    /// <summary>
    /// Read-only on this interface, and the int code page is handed through with no range check in
    /// this layer.
    /// </summary>
    public int CommandLineCodePage
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CommandLineCodePage;
        }
    }

    /// <summary>
    /// Both accessors pass the array reference through this layer, and a null array is neither
    /// replaced nor rejected here.
    /// </summary>
    public string[] ConnectionStatusReportSelectedStatusIDs
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.ConnectionStatusReportSelectedStatusIDs;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.ConnectionStatusReportSelectedStatusIDs = value;
        }
    }

    /// <summary>
    /// The parameters object goes to Options.CopyOptionParameters as given, with no validation or
    /// merging in this layer.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.ConnectionCopyParameters CopyOptionParameters
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CopyOptionParameters;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CopyOptionParameters = value;
        }
    }

    public bool CopyOptionResolveVariables
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CopyOptionResolveVariables;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CopyOptionResolveVariables = value;
        }
    }

    /// <summary>
    /// DefaultFtpApplication and the other Default* properties from here to
    /// DefaultWebBrowserApplication have no setter on this interface. They can be changed only by
    /// writing through the Options object.
    /// </summary>
    public Daldevel.RemoteDesktopManager.FtpApplication DefaultFtpApplication
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DefaultFtpApplication;
        }
    }

    /// <summary>
    /// Typed as WebBrowserApplication like DefaultWebBrowserApplication, yet it reads a separate
    /// field of Options, so the two defaults can differ.
    /// </summary>
    public Daldevel.RemoteDesktopManager.WebBrowserApplication DefaultLogMeInApplication
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DefaultLogMeInApplication;
        }
    }

    public bool DefaultOpenEmbedded
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DefaultOpenEmbedded;
        }
    }

    public Daldevel.RemoteDesktopManager.VNCType DefaultVNCApplication
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DefaultVNCApplication;
        }
    }

    public Daldevel.RemoteDesktopManager.VNCSelectDisplayMode DefaultVNCSelectDisplayMode
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DefaultVNCSelectDisplayMode;
        }
    }

    public Daldevel.RemoteDesktopManager.WebBrowserApplication DefaultWebBrowserApplication
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DefaultWebBrowserApplication;
        }
    }

    public bool DisableExecuteTypingMacroBalloon
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DisableExecuteTypingMacroBalloon;
        }
    }

    /// <summary>
    /// One of the few writable flags here, and as with the other setters, assigning it triggers no
    /// load or save.
    /// </summary>
    public bool DisableMultiThreadLoading
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DisableMultiThreadLoading;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DisableMultiThreadLoading = value;
        }
    }

    /// <summary>
    /// The setter stores the enum value as given, with no check that it is a defined DuoCapability
    /// member.
    /// </summary>
    public Daldevel.RemoteDesktopManager.DuoCapability DuoAutoCapability
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DuoAutoCapability;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DuoAutoCapability = value;
        }
    }

    public Daldevel.RemoteDesktopManager.FreeRDPCodecLevel FreeRDPCodecLevel
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.FreeRDPCodecLevel;
        }
    }

    public Daldevel.RemoteDesktopManager.FreeRDPGatewayTransport FreeRDPGatewayTransport
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.FreeRDPGatewayTransport;
        }
    }

    public string GoogleAuthenticatorAccountNameOverride
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.GoogleAuthenticatorAccountNameOverride;
        }
    }

    /// <summary>
    /// Unlike its neighbours, this key is read from OptionExtension rather than Options. It
    /// therefore comes from the same object as SelectHostByOption.
    /// </summary>
    public string HttpBrowserLinkerApplicationKey
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionExtension.HttpBrowserLinkerApplicationKey;
        }
    }

    public int KeePassDelay
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.KeePassDelay;
        }
    }

    public Daldevel.RemoteDesktopManager.TriStateBoolean KeePassFileChecking
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.KeePassFileChecking;
        }
    }

    public Daldevel.RemoteDesktopManager.KeePassListPromptBehavior KeePassListPromptBehavior
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.KeePassListPromptBehavior;
        }
    }

    public Daldevel.RemoteDesktopManager.DefaultBoolean KeePassNameFilteringCaseSensitive
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.KeePassNameFilteringCaseSensitive;
        }
    }

    public Daldevel.RemoteDesktopManager.KeePassNameFilteringMode KeePassNameFilteringMode
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.KeePassNameFilteringMode;
        }
    }

    public bool KeePassUseCustomCredentials
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.KeePassUseCustomCredentials;
        }
    }

    public int LogMeInProcessTime
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.LogMeInProcessTime;
        }
    }

    public int MRUPasswordPatternMaxItem
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.MRUPasswordPatternMaxItem;
        }
    }

    /// <summary>
    /// Read-only, like NotificationExpiringWarrantyDays. The passport and software-renewal day
    /// counts below also have setters.
    /// </summary>
    public int NotificationExpiringDays
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.NotificationExpiringDays;
        }
    }

    /// <summary>
    /// Writable, unlike NotificationExpiringDays. The int is stored without a range check here, so
    /// zero or negative values reach Options as given.
    /// </summary>
    public int NotificationExpiringPassportDays
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.NotificationExpiringPassportDays;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.NotificationExpiringPassportDays = value;
        }
    }

    public int NotificationExpiringSoftwareRenewalDays
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.NotificationExpiringSoftwareRenewalDays;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.NotificationExpiringSoftwareRenewalDays = value;
        }
    }

    public int NotificationExpiringWarrantyDays
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.NotificationExpiringWarrantyDays;
        }
    }

    public Daldevel.RemoteDesktopManager.OfflineSecurity OfflineSecurity
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.OfflineSecurity;
        }
    }

    /// <summary>
    /// Returns OptionManager's analytics object itself rather than a copy made here, so edits made
    /// through it should be followed by SaveOptionAnalytics.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.OptionAnalytics OptionAnalytics
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionAnalytics;
        }
    }

    /// <summary>
    /// Returns OptionManager's encryption settings object directly, so changes made through it
    /// should be paired with SaveOptionsEncryption.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.Options.OptionEncryption OptionEncryption
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionEncryption;
        }
    }

    /// <summary>
    /// Returns OptionManager's extension object directly, the same object behind
    /// HttpBrowserLinkerApplicationKey and SelectHostByOption. Pair edits with SaveOptionExtension.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.Options.OptionExtension OptionExtension
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionExtension;
        }
    }

    /// <summary>
    /// Exposes the whole options object typed as BaseOption. The typed properties above are
    /// shortcuts into this same object, and ToAIConfiguration reads its AI member through this
    /// getter.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.BaseOption Options
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options;
        }
    }

    /// <summary>
    /// Returns OptionManager's sensitive options object, which holds the AIApiKey that
    /// ToAIConfiguration copies into its clone. Pair edits with SaveOptionsSensitive.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.Options.OptionSensitive OptionSensitive
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionSensitive;
        }
    }

    /// <summary>
    /// Writable so that loading code can mark the options as ready; setting it does not load or
    /// save anything.
    /// </summary>
    public bool OptionsLoaded
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionsLoaded;
        }
        set
        {
            // Writing false here only changes the flag that readers of OptionsLoaded see. No
            // option object is cleared or reloaded by this setter.
            Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionsLoaded = value;
        }
    }

    /// <summary>
    /// Replacing the password configuration swaps what Options.PasswordGenerator holds. This layer
    /// does no validation of the new object.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.PasswordConfiguration PasswordGenerator
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.PasswordGenerator;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.PasswordGenerator = value;
        }
    }

    public Daldevel.RemoteDesktopManager.PingConnectionMethod PingConnectionMethod
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.PingConnectionMethod;
        }
        set
        {
            // The ping method is stored as given. PingTimeout below is the separately settable
            // companion value.
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.PingConnectionMethod = value;
        }
    }

    public int PingTimeout
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.PingTimeout;
        }
        set
        {
            // The timeout int goes into Options without a range check here, so a zero or negative
            // value is stored as given.
            Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.PingTimeout = value;
        }
    }

    /// <summary>
    /// Reads and writes the Mac-specific SelectHostByOptionMac field of OptionExtension, not a
    /// field in Options, so saving it takes SaveOptionExtension rather than SaveOptions.
    /// </summary>
    public Daldevel.RemoteDesktopManager.HostValue SelectHostByOption
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionExtension.SelectHostByOptionMac;
        }
        set
        {
            Daldevel.RemoteDesktopManager.Managers.OptionManager.OptionExtension.SelectHostByOptionMac = value;
        }
    }

    public string ServiceName
    {
        get
        {
            // Constant name identifying this service, returned on every call whatever the options
            // state.
            return "OptionService";
        }
    }

    /// <summary>
    /// The getter reads CommonUITheme, but the setter goes through UIService.SetUITheme instead of
    /// writing the field, so whatever that call does besides storing the value also runs.
    /// </summary>
    public Daldevel.RemoteDesktopManager.CommonUITheme Theme
    {
        get
        {
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.CommonUITheme;
        }
        set
        {
            // Because SetUITheme is called instead of writing the field, reading Theme right after
            // a set returns the new theme only once that call has updated CommonUITheme.
            Daldevel.RemoteDesktopManager.Kernel.UIService.SetUITheme(value);
        }
    }

    /// <summary>
    /// The handler is ignored: nothing is registered, so it is never raised before option
    /// extensions are saved.
    /// </summary>
    public void AddBeforeSaveAllOptionExtension(System.EventHandler beforeSaveAllOptionExtension)
    {
    }

    public void BackupCurrentOptionFileName()
    {
        // Forwarded with no arguments, so which file name is backed up is decided entirely by
        // OptionManager's current state.
        Daldevel.RemoteDesktopManager.Managers.OptionManager.BackupCurrentOptionFileName();
    }

    public bool CheckDefaultFileForUseNewConfigurationValue()
    {
        // Returns OptionManager's answer unchanged. Nothing is cached here, so each call asks
        // again.
        return Daldevel.RemoteDesktopManager.Managers.OptionManager.CheckDefaultFileForUseNewConfigurationValue();
    }

    public void ClearLocalLicenseToken()
    {
        // Clears the locally held license token through OptionManager, and this class keeps no
        // copy of it.
        Daldevel.RemoteDesktopManager.Managers.OptionManager.ClearLocalLicenseToken();
    }

    /// <summary>
    /// An explicit sharedSettingsSupported overrides the data source's own flag. When shared
    /// settings are off, the local TreeViewCloakedFolders option is returned; otherwise the value
    /// comes from shared settings for the given user, which may be null.
    /// </summary>
    public string GetCloakedFolders(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, bool? sharedSettingsSupported = default, Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user = default)
    {
        // A null argument falls back to engine.DataSource, so engine must be non-null unless both
        // the argument and engine's data source are supplied.
        if (!(sharedSettingsSupported ?? engine.DataSource.SharedSettingsSupported))
        {
            // Example: with sharedSettingsSupported = false, this local value is returned even
            // when the data source supports shared settings.
            return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.TreeViewCloakedFolders;
        }
        // Example: with sharedSettingsSupported = null and a data source that supports shared
        // settings, the TreeViewCloakedFolders key is read for the given user. A null user is
        // passed on as is.
        return Daldevel.RemoteDesktopManager.Managers.SharedSettingsManager.GetValue(engine, "TreeViewCloakedFolders", user);
    }

    public bool GetTreeViewHideArchivedEntries(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, bool? sharedSettingsSupported = default, Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user = default)
    {
        // Unlike GetCloakedFolders, the local-versus-shared choice for this flag and the two below
        // is made inside OptionManager. All three arguments are passed through unchanged.
        return Daldevel.RemoteDesktopManager.Managers.OptionManager.GetTreeViewHideArchivedEntries(engine, sharedSettingsSupported, user);
    }

    public bool GetTreeViewHideDisabledEntries(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, bool? sharedSettingsSupported = default, Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user = default)
    {
        return Daldevel.RemoteDesktopManager.Managers.OptionManager.GetTreeViewHideDisabledEntries(engine, sharedSettingsSupported, user);
    }

    public bool GetTreeViewHideExpiredEntries(Daldevel.RemoteDesktopManager.Managers.ConnectionEngine engine, bool? sharedSettingsSupported = default, Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user = default)
    {
        return Daldevel.RemoteDesktopManager.Managers.OptionManager.GetTreeViewHideExpiredEntries(engine, sharedSettingsSupported, user);
    }

    public bool IsDebugLevel(Daldevel.RemoteDesktopManager.DebugLevel level)
    {
        // The comparison is done by Options.IsDebugLevel, so the debug setting in effect at call
        // time decides the result.
        return Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.IsDebugLevel(level);
    }

    /// <summary>
    /// A null array is passed straight through; how it is handled is up to OptionManager.
    /// </summary>
    public void LoadDefaultOption(Daldevel.RemoteDesktopManager.Business.DataSources.BaseConnectionDataSource[] existingDataSources = null)
    {
        Daldevel.RemoteDesktopManager.Managers.OptionManager.LoadDefaultOption(existingDataSources);
    }

    public void LoadOptions()
    {
        // Loads into OptionManager's shared state. The getters in this class see the loaded values
        // on their next read because they hold no copies.
        Daldevel.RemoteDesktopManager.Managers.OptionManager.LoadOptions();
    }

    public void SaveOptionAnalytics()
    {
        // Each Save method from here down forwards for one option object, so the call must match
        // the object that was changed. For example, a SelectHostByOption change needs
        // SaveOptionExtension, not SaveOptions.
        Daldevel.RemoteDesktopManager.Managers.OptionManager.SaveOptionAnalytics();
    }

    public void SaveOptionExtension()
    {
        Daldevel.RemoteDesktopManager.Managers.OptionManager.SaveOptionExtension();
    }

    /// <summary>
    /// forceSave is forwarded unchanged; whether a save happens without changes is decided by
    /// OptionManager.
    /// </summary>
    public void SaveOptions(bool forceSave = false)
    {
        Daldevel.RemoteDesktopManager.Managers.OptionManager.SaveOptions(forceSave);
    }

    public void SaveOptionsEncryption()
    {
        Daldevel.RemoteDesktopManager.Managers.OptionManager.SaveOptionsEncryption();
    }

    public void SaveOptionsSensitive()
    {
        Daldevel.RemoteDesktopManager.Managers.OptionManager.SaveOptionsSensitive();
    }

    public void SetDataSourceToDefault(System.Guid datasourceID)
    {
        // The Guid is forwarded as is, and Guid.Empty gets no special handling in this layer.
        Daldevel.RemoteDesktopManager.Managers.OptionManager.SetDataSourceToDefault(datasourceID);
    }

    /// <summary>
    /// Returns a clone of the AI settings with the API key copied in from the sensitive options, so
    /// callers get a full configuration without the shared Options.AI object ever holding the key.
    /// </summary>
    public Daldevel.RemoteDesktopManager.Business.AIConfiguration ToAIConfiguration()
    {
        // Options here is this class's own property, so the clone is taken from
        // OptionManager.Options.AI at call time.
        Daldevel.RemoteDesktopManager.Business.AIConfiguration configuration = Options.AI.Clone();
        // Clone may yield null, in which case null is returned and no key is set.
        if (configuration != null)
        {
            // OptionSensitive is read at this moment, so a key changed afterwards is not reflected
            // in a configuration that was already returned.
            configuration.APIKey = OptionSensitive.AIApiKey;
        }
        return configuration;
    }
}
