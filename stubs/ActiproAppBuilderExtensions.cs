// Stand-in for Actipro's Avalonia controls licence registration, which is not served here. It
// only records the licensee and key it is given; no key is made or checked.
namespace Avalonia
{
    public static class ActiproAppBuilderExtensions
    {
        public static string Licensee { get; private set; }

        public static string LicenseKey { get; private set; }

        public static AppBuilder RegisterActiproLicense(this AppBuilder builder, string licensee, string licenseKey)
        {
            Licensee = licensee;
            LicenseKey = licenseKey;
            return builder;
        }
    }
}
