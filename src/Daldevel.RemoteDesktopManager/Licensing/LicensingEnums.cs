/*
 * Product and source identifiers for licensing, each with one member.
 */
namespace Daldevel.Licensing.Enums
{
    public enum Product
    {
        RemoteDesktopManagerLinux
    }

    public enum ApplicationSource
    {
        RemoteDesktopManagerLinux
    }
}
