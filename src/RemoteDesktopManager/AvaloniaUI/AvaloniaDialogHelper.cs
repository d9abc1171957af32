using System.Windows.Forms;
using Avalonia.Controls;
using Daldevel.AvaloniaUI;
using Daldevel.RemoteDesktopManager.AvaloniaUI.ViewModels;

namespace Daldevel.RemoteDesktopManager.AvaloniaUI
{
    public static class AvaloniaDialogHelper
    {
        /// <summary>
        /// Asks for a password; returns the answer and what was typed.
        /// </summary>
        public static (DialogResult, LoginPromptResult) ShowLoginPrompt(LoginPromptParameters parameters)
        {
            ViewLocator.Presenter.ShowDialog((Window)new ViewLocator().Build(parameters));
            return (parameters.Result, new LoginPromptResult(parameters.Password));
        }
    }
}
