using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    public class OptionTests
    {
        [Fact]
        public void OptionsSavedAreLoadedBack()
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.Options.CurrentLanguage = "fr-CA";
            OptionManager.Options.QuickConnect.Add("server.example");
            OptionManager.SaveOptions(true);

            Assert.True(File.Exists(FileManager.CurrentOptionFileName));
            OptionManager.LoadOptions();

            Assert.Equal("fr-CA", OptionManager.Options.CurrentLanguage);
            Assert.Contains("server.example", OptionManager.Options.QuickConnect);
        }

        [Fact]
        public void CorruptOptionFileFallsBackToItsBackup()
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            OptionManager.Options.CurrentLanguage = "fr-CA";
            OptionManager.SaveOptions(true);
            OptionManager.SaveOptions(true);
            File.WriteAllText(FileManager.CurrentOptionFileName, "<Option><CurrentLang");

            OptionManager.LoadOptions();

            Assert.Equal("fr-CA", OptionManager.Options.CurrentLanguage);
        }

        [Fact]
        public void DefaultConfigurationIsAppliedOnAFirstStartAndOnceWhenItAsksToReplace()
        {
            TestEnvironment.ResetOptionFolder();
            try
            {
                WriteOptionFile(FileManager.DefaultConfigurationFileName, "<CurrentLanguage>de-DE</CurrentLanguage><CustomInstallerUseNewConfiguration>true</CustomInstallerUseNewConfiguration>");
                OptionManager.LoadOptions();
                Assert.Equal("de-DE", OptionManager.Options.CurrentLanguage);
                Assert.True(File.Exists(FileManager.CurrentOptionFileName));

                OptionManager.Options.CurrentLanguage = "fr-CA";
                OptionManager.SaveOptions(true);
                OptionManager.LoadOptions();
                Assert.Equal("fr-CA", OptionManager.Options.CurrentLanguage);

                WriteOptionFile(FileManager.DefaultConfigurationFileName, "<CurrentLanguage>es-ES</CurrentLanguage><CustomInstallerUseNewConfiguration>true</CustomInstallerUseNewConfiguration>");
                OptionManager.LoadOptions();
                Assert.Equal("es-ES", OptionManager.Options.CurrentLanguage);
            }
            finally
            {
                File.Delete(FileManager.DefaultConfigurationFileName);
            }
        }

        [Theory]
        [InlineData(false, "es-ES")]
        [InlineData(true, "fr-CA")]
        public void FreeEditionOptionsAreCopiedOnlyWhenTheRegularOnesAreMissing(bool regularExists, string expectedLanguage)
        {
            TestEnvironment.ResetOptionFolder();
            var freeFile = Path.Combine(TestEnvironment.OptionFolder, "RemoteDesktopManagerFree.cfg");
            WriteOptionFile(freeFile, "<CurrentLanguage>es-ES</CurrentLanguage>");
            if (regularExists)
                WriteOptionFile(FileManager.CurrentOptionFileName, "<CurrentLanguage>fr-CA</CurrentLanguage>");

            OptionManager.LoadOptions();

            Assert.Equal(expectedLanguage, OptionManager.Options.CurrentLanguage);
            Assert.True(File.Exists(freeFile));
        }

        [Fact]
        public void SensitiveOptionsAreSavedEncryptedAndLoadBack()
        {
            TestEnvironment.ResetOptionFolder();
            Start();
            OptionManager.OptionSensitive.AIApiKey = "sk-test-key";
            OptionManager.SaveAllOptions();
            OptionManager.SaveAllOptions();

            var text = File.ReadAllText(FileManager.CurrentOptionSensitiveFileName);
            Assert.DoesNotContain("OptionSensitive", text);
            Assert.DoesNotContain("sk-test-key", text);

            // The next start reads it back; a damaged file falls back to its backup, and a file the
            // key does not open gives fresh sensitive options.
            Start();
            Assert.Equal("sk-test-key", OptionManager.OptionSensitive.AIApiKey);

            File.WriteAllBytes(FileManager.CurrentOptionSensitiveFileName, new byte[64]);
            Start();
            Assert.Equal("sk-test-key", OptionManager.OptionSensitive.AIApiKey);

            LocalEncryptionManager.Key = Managed.GenerateKey(32);
            OptionManager.LoadSensitiveOptions();
            Assert.Null(OptionManager.OptionSensitive.AIApiKey);
            Assert.True(OptionManager.OptionSensitive.IsLoaded);
            Assert.Single(OptionManager.OptionSensitive.DataSources);
        }

        /// <summary>
        /// XmlSerializer leaves out a value equal to [DefaultValue], so the reload keeps what the
        /// constructor set: each attribute's value comes back only when the two agree.
        /// </summary>
        [Fact]
        public void ValuesEqualToTheirDefaultValueSurviveASaveAndReload()
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            var computed = new[] { "StartMinimized", "EncryptedTwoFactorDuo", "EncryptedTwoFactorGoogleAuthenticator", "EncryptedTwoFactorYubiKey" };
            var properties = typeof(Option).GetProperties()
                .Where(p => p.CanRead && p.CanWrite && !computed.Contains(p.Name) && p.GetCustomAttribute<DefaultValueAttribute>() != null)
                .Select(p => (Property: p, Value: AttributeValue(p)))
                .ToList();
            foreach (var (property, value) in properties)
                property.SetValue(OptionManager.Options, value);

            OptionManager.SaveOptions(true);
            OptionManager.LoadOptions();

            var lost = properties.Where(p => !Equals(p.Value ?? string.Empty, p.Property.GetValue(OptionManager.Options) ?? string.Empty)).Select(p => p.Property.Name);
            Assert.Empty(lost);
        }

        [Fact]
        public void ResettingTheTerminalColoursGivesEachItsDefaultValue()
        {
            var options = new Option();
            var colours = typeof(Option).GetProperties().Where(p => p.Name.StartsWith("SSHTerminalColor", StringComparison.Ordinal)).ToList();
            foreach (var colour in colours)
                colour.SetValue(options, "#123456");

            options.SetDefaultSSHTerminalColor();

            Assert.All(colours, colour => Assert.Equal(AttributeValue(colour), colour.GetValue(options)));
        }

        /// <summary>
        /// A two-factor value that the key at hand does not open is saved back as it was read.
        /// </summary>
        [Fact]
        public void ATwoFactorValueThatCannotBeOpenedIsSavedUnchanged()
        {
            TestEnvironment.ResetOptionFolder();
            var sealedValue = Managed.EncryptWithPasswordAsBase64String("duo-key", "another key", 10000, null, CipherTextVersion.Latest);
            WriteOptionFile(FileManager.CurrentOptionFileName, "<EncryptedTwoFactorDuo>" + sealedValue + "</EncryptedTwoFactorDuo>");

            OptionManager.LoadOptions();
            OptionManager.SaveOptions(true);

            Assert.Contains(sealedValue, File.ReadAllText(FileManager.CurrentOptionFileName));
        }

        [Theory]
        [InlineData("<UIScaleFactor>1.5</UIScaleFactor><UIGtkScaleFactor>2</UIGtkScaleFactor>", 1.5)]
        [InlineData("<UIScaleFactor>1.5</UIScaleFactor><UIGtkScaleFactor>2</UIGtkScaleFactor><OverrideGtkScaling>true</OverrideGtkScaling>", 2.0)]
        [InlineData("<CurrentLanguage>fr-CA</CurrentLanguage>", 0.0)]
        public void GtkScaleFactorFollowsTheOverride(string elements, double expected)
        {
            TestEnvironment.ResetOptionFolder();
            WriteOptionFile(FileManager.CurrentOptionFileName, elements);

            Assert.Equal(expected, OptionManager.EffectiveGtkScaleFactor);
        }

        /// <summary>
        /// An option file is imported as it is; a broken one gives null, after the program's own
        /// error message.
        /// </summary>
        [Fact]
        public void ImportReadsAnOptionFileAndGivesNullForABrokenOne()
        {
            var file = Path.Combine(TestEnvironment.Root, "import.cfg");
            WriteOptionFile(file, "<CurrentLanguage>fr-CA</CurrentLanguage>");
            Assert.Equal("fr-CA", OptionManager.LoadImportOption(file).CurrentLanguage);

            Gtk.Application.Init();
            ServiceInitializer.Initialize();
            string shown = null;
            var answering = GLib.Timeout.Add(50, () =>
            {
                var dialog = Gtk.Window.ListToplevels().OfType<Gtk.MessageDialog>().FirstOrDefault(d => d.Visible);
                if (dialog != null)
                {
                    shown = dialog.Text;
                    dialog.Respond(Gtk.ResponseType.Ok);
                }

                return true;
            });
            try
            {
                File.WriteAllText(file, "<Option><CurrentLang");
                Assert.Null(OptionManager.LoadImportOption(file));
                Assert.Equal(MsgResources.UnableToLoadOptionFile, shown);
            }
            finally
            {
                GLib.Source.Remove(answering);
                Kernel.UIService.Service = null;
                Gdk.Display.Default.Flush();
            }
        }

        [Fact]
        public void InstallationIdIsKeptAcrossStartsAndRenewedWhenItsHashDoesNotMatch()
        {
            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
            var id = InstallationIdOfANewStart();

            OptionManager.LoadOptions();
            Assert.Equal(id, InstallationIdOfANewStart());

            OptionManager.OptionExtension.InstallationIDHash = "copied from another machine";
            OptionManager.SaveOptionExtension();
            OptionManager.LoadOptions();
            var renewed = InstallationIdOfANewStart();
            Assert.NotEqual(id, renewed);

            OptionManager.LoadOptions();
            Assert.Equal(renewed, InstallationIdOfANewStart());
        }

        /// <summary>
        /// What BaseLinuxClient.Initialize runs at start: the options, then the local key, then the
        /// sensitive options.
        /// </summary>
        private static void Start()
        {
            OptionManager.LoadOptions();
            LocalEncryptionManager.Key = OptionManager.OptionEncryption.LocalKeyStored;
            OptionManager.LoadSensitiveOptions();
        }

        /// <summary>
        /// The installation id as a new process reads it: the id kept in memory is forgotten first.
        /// </summary>
        private static string InstallationIdOfANewStart()
        {
            typeof(ApplicationManager).GetField("applicationInstallUniqueID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return ApplicationManager.ApplicationInstallUniqueID;
        }

        private static object AttributeValue(PropertyInfo property)
        {
            var value = property.GetCustomAttribute<DefaultValueAttribute>().Value;
            var type = property.PropertyType;
            if (value == null || type.IsInstanceOfType(value))
                return value;

            return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal static void WriteOptionFile(string fileName, string elements)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Option>" + elements + "</Option>", Encoding.UTF8);
        }
    }
}
