namespace Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces
{
    /// <summary>
    /// Shows the program's Avalonia views.
    /// </summary>
    public interface IViewPresenter
    {
        /// <summary>
        /// Shows the window and returns once it is closed.
        /// </summary>
        void ShowDialog(Avalonia.Controls.Window window);
    }
}
