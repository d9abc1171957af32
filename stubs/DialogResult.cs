// Stand-in for System.Windows.Forms.DialogResult: Windows Forms does not exist for .NET on
// Linux, and the program only uses this enum as the answer of its dialogs.
namespace System.Windows.Forms
{
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }
}
