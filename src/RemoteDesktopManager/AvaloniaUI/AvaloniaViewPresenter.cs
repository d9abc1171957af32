using Avalonia.Controls;
using Daldevel.RemoteDesktopManager.AvaloniaUI.Interfaces;

namespace Daldevel.RemoteDesktopManager.AvaloniaUI
{
    /// <summary>
    /// Shows Avalonia windows modally from the GTK side: while one is open, the GLib main loop
    /// that both share keeps running here.
    /// </summary>
    public class AvaloniaViewPresenter : IViewPresenter
    {
        public void ShowDialog(Window window)
        {
            var closed = false;
            window.Closed += (_, _) => closed = true;
            window.Show();
            window.Activate();

            while (!closed)
            {
                GLib.MainContext.Iteration(true);
            }
        }
    }
}
