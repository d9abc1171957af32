/*
 * Reads accounts from a Zoho Vault through the PasswordManagerAccess client. It either opens the
 * whole vault once and caches it, or logs in only to fetch a single item. Both paths build the
 * same credentials and pass in two nested helpers. The first keeps the client's stored strings in
 * the sensitive options, keyed per user. The second answers two-factor prompts through the UI.
 * GetAccounts returns an empty array until InitializeVault has succeeded.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using PasswordManagerAccess.Common;
using PasswordManagerAccess.ZohoVault;
using PasswordManagerAccess.ZohoVault.Ui;

namespace Daldevel.RemoteDesktopManager.Managers;

public static class ZohoVaultManager
{
    private static Vault? vault;

    public static bool IsInitialized { get; set; }

    public static Account? GetAccount(ConnectionEngine engine, string accountId, string username, string password, string passphrase, ZohoVaultRegion region = ZohoVaultRegion.Default)
    {
        EngineCurrencyManager.AssertNotNull(ref engine, true);

        Session? session = null;
        Account? account = null;

        try
        {
            var credentials = new Credentials()
            {
                Username = username,
                Password = password,
                Passphrase = passphrase,
                Region = ZohoVaultRegionHelper.ToPasswordManagerAccessRegion(region)
            };

            // This logs in again for a single lookup. The storage identifier is a hash of the
            // username, so values stored for different users stay apart.
            session = Client.LogIn(credentials, new ZohoVaultTwoFactor(engine), new ZohoVaultSecureStorage(UnsafeEncryptionUtils.CreateSHAHash(username)));
            var entryResult = Client.GetItem(accountId, session);
            // Only a retrieved item is kept. In every other case account stays null.
            entryResult.Switch(retrievedItem => account = retrievedItem, null);
        }
        catch (Exception e)
        {
            // Errors are only logged at debug level, so the caller sees a failed lookup only as a
            // null result.
            LogManager.LogDebug(e);
        }
        finally
        {
            // The session is disposed whether or not the lookup succeeded.
            session?.Dispose();
        }

        return account;
    }

    public static Account[] GetAccounts()
    {
        if (!IsInitialized || vault == null)
            return [];

        return vault.Accounts;
    }

    public static bool InitializeVault(ConnectionEngine engine, string username, string password, string passphrase, ZohoVaultRegion region = ZohoVaultRegion.Default)
    {
        try
        {
            var credentials = new Credentials()
            {
                Username = username,
                Password = password,
                Passphrase = passphrase,
                Region = ZohoVaultRegionHelper.ToPasswordManagerAccessRegion(region)
            };

            // The user options decide whether the client keeps the session active.
            var settings = new Settings(OptionManager.Options.ZohoVaultKeepSessionActive);
            vault = Client.Open(credentials, settings, new ZohoVaultTwoFactor(engine), new ZohoVaultSecureStorage(UnsafeEncryptionUtils.CreateSHAHash(username)));

            // vault is assigned only if Client.Open returns, so a failed attempt leaves the
            // previous vault and flag as they were.
            IsInitialized = true;
            return true;
        }
        catch (Exception e)
        {
            LogManager.LogDebug(e);
            // Unlike GetAccount, this method also shows its failures to the user.
            UIService.ShowErrorMessage(e.Message);
        }

        return false;
    }

    public class ZohoVaultSecureStorage(string identifier) : ISecureStorage
    {
        private readonly string identifier = identifier;

        public string? LoadString(string name)
        {
            var prefix = name + '|' + identifier;

            foreach (var record in OptionManager.OptionSensitive.ZohoVaultSecureStorageList)
            {
                if (record.StartsWith(prefix, StringComparison.Ordinal))
                {
                    // A record is used only when it splits into exactly three non-empty parts. The
                    // third part is the stored value.
                    var parts = record.Split('|', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 3)
                    {
                        return ObfuscationUtils.Deobfuscate(parts[2], encryptionKey);
                    }
                }
            }

            return null;
        }

        public void StoreString(string name, string value)
        {
            var id = name + "|" + identifier;
            var list = OptionManager.OptionSensitive.ZohoVaultSecureStorageList;

            // An empty value deletes the record.
            if (string.IsNullOrEmpty(value))
            {
                // An empty value removes every record whose text starts with this name and
                // identifier.
                list.RemoveAll(x => x.StartsWith(id, StringComparison.Ordinal));
                return;
            }

            // The list is searched from the end and the matching record is replaced in place, so
            // its position in the list is kept. If no record matches, a new one is appended.
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].StartsWith(id, StringComparison.Ordinal))
                {
                    list[i] = id + "|" + ObfuscationUtils.Obfuscate(value, encryptionKey);
                    return;
                }
            }

            list.Add(id + "|" + ObfuscationUtils.Obfuscate(value, encryptionKey));
        }
    }

    private static readonly string encryptionKey = "{ENCRYPTION-KEY-PLACEHOLDER}";

    public class ZohoVaultTwoFactor : IUi
    {
        private ConnectionEngine engine;

        public ZohoVaultTwoFactor(ConnectionEngine engine)
        {
            this.engine = engine;
        }

        public OneOf.OneOf<CaptchaSolution, Canceled> SolveCaptcha(byte[] image, int attempt, CancellationToken cancellationToken)
        {
            // Captcha prompts are always declined. The client receives this as a cancellation with
            // the given reason.
            return new Canceled("not supported on this platform");
        }

        public Passcode ProvideGoogleAuthPasscode()
        {
            // The engine given to the constructor is passed to the UI prompt that asks the user
            // for the code.
            return new Passcode(UIService.ShowZohoVaultTwoFactorAuthentification(engine), false);
        }
    }
}
