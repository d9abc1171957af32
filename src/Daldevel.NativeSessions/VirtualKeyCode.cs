namespace Daldevel.NativeSessions
{
    /// <summary>
    /// Windows virtual-key codes of the keys that sessions send.
    /// </summary>
    public enum VirtualKeyCode
    {
        VK_TAB = 0x09,
        VK_RETURN = 0x0D,
        VK_DELETE = 0x2E,
        VK_LCONTROL = 0xA2,
        VK_LMENU = 0xA4
    }
}
