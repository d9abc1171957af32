/*
 * Carries the typed password back from AvaloniaDialogHelper.ShowLoginPrompt.
 */
namespace Daldevel.RemoteDesktopManager.AvaloniaUI.ViewModels
{
    public class LoginPromptResult
    {
        public LoginPromptResult(string password)
        {
            Password = password;
        }

        public string Password { get; }
    }
}
