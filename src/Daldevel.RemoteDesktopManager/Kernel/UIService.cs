using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The user interface, for code that cannot reach the program's windows. Until the program
    /// registers its interface (and in programs that show none) nothing is shown: the main form
    /// is not ready, messages go to the log, and questions are answered with a refusal.
    /// </summary>
    public static class UIService
    {
        public static IUIService Service { get; set; }

        public static bool MainFormReady => Service?.MainFormReady ?? false;

        public static Theme Theme => Service?.Theme ?? Theme.Light;

        public static void SetUITheme(CommonUITheme theme)
        {
            Service?.SetUITheme(theme);
        }

        public static void ShowErrorMessage(string message, bool showDetails = false, bool modal = false)
        {
            if (Service == null)
                LogManager.LogSilentError(message);
            else
                Service.ShowErrorMessage(message, showDetails, modal);
        }

        public static void ShowValidationMessage(string message)
        {
            if (Service == null)
                LogManager.LogInfo(message);
            else
                Service.ShowValidationMessage(message);
        }

        /// <summary>
        /// The index of the button pressed, -1 when none was.
        /// </summary>
        public static int ShowActionsMessageWithInformativeText(Daldevel.Drawing.Image image, string message, string informativeText, string[] buttons)
        {
            return Service?.ShowActionsMessageWithInformativeText(image, message, informativeText, buttons) ?? -1;
        }

        public static DialogResult ShowCertificatePrompt(X509Certificate2 certificate, X509Chain chain, SslPolicyErrors? sslPolicyErrors)
        {
            return Service?.ShowCertificatePrompt(certificate, chain, sslPolicyErrors) ?? DialogResult.Cancel;
        }

        public static DialogResult ShowCertificatePrompt(ConnectionEngine engine, X509Certificate2 certificate, SslPolicyErrors sslPolicyErrors)
        {
            return Service?.ShowCertificatePrompt(engine, certificate, sslPolicyErrors) ?? DialogResult.Cancel;
        }

        public static void ShowOpenPanel(string filter, bool multiple, Action<string[]> onSelected)
        {
            Service?.ShowOpenPanel(filter, multiple, onSelected);
        }

        public static (uint, uint) PushStatusNotification(string message)
        {
            if (Service == null)
            {
                LogManager.LogInfo(message);
                return (0, 0);
            }

            return Service.PushStatusNotification(message);
        }

        public static void RemoveStatusNotification(uint contextId, uint messageId)
        {
            Service?.RemoveStatusNotification(contextId, messageId);
        }
    }
}
