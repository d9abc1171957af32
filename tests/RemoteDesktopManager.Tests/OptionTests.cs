using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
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
    }
}
