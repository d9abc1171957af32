/*
 * Contract through which the library reaches whatever user interface the host program registers:
 * the theme, message boxes, certificate prompts, a file picker and status bar notifications.
 * Dialog answers use the Windows Forms DialogResult type.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The user interface of the program, registered by the program that shows it.
    /// </summary>
    public interface IUIService
    {
        bool MainFormReady { get; }

        Theme Theme { get; }

        void SetUITheme(CommonUITheme theme);

        void ShowErrorMessage(string message, bool showDetails, bool modal);

        void ShowValidationMessage(string message);

        int ShowActionsMessageWithInformativeText(Daldevel.Drawing.Image image, string message, string informativeText, string[] buttons);

        DialogResult ShowCertificatePrompt(X509Certificate2 certificate, X509Chain chain, SslPolicyErrors? sslPolicyErrors);

        DialogResult ShowCertificatePrompt(ConnectionEngine engine, X509Certificate2 certificate, SslPolicyErrors sslPolicyErrors);

        /// <summary>
        /// The chosen paths reach the caller through onSelected, not through a return value.
        /// </summary>
        void ShowOpenPanel(string filter, bool multiple, Action<string[]> onSelected);

        (uint, uint) PushStatusNotification(string message);

        /// <summary>
        /// Takes the context id and message id pair that PushStatusNotification returned for the
        /// message.
        /// </summary>
        void RemoveStatusNotification(uint contextId, uint messageId);
    }
}
