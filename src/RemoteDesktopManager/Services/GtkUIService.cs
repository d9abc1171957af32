/*
 * Implements the program's user interface service with GTK: message, question, certificate and
 * file dialogs made modal to MainWindow, and notifications on its status bar. Dialog and status
 * bar work runs inside ThreadManager.InvokeAndReturn, whose value becomes the method's result, so
 * a dialog's answer reaches the caller. MainWindow is static and is set from outside. While it is
 * null, dialogs open without a parent, and the status bar calls push nothing and return (0, 0).
 * The chosen theme is kept in uiTheme, and SetUITheme applies it to both Avalonia and GTK.
 */
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Avalonia.Styling;
using Client.Windows;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The user interface through GTK dialogs and the main window's status bar; the look is also
    /// set on Avalonia. Every call runs on the main loop's thread.
    /// </summary>
    public class GtkUIService : IUIService
    {
        /// <summary>
        /// Every notification is pushed under this one context name. GetContextId gives the same id
        /// for the same name each time, so Push and Remove agree on it.
        /// </summary>
        private const string StatusContext = "notifications";

        /// <summary>
        /// Written only by SetUITheme and read by Theme.
        /// </summary>
        private CommonUITheme uiTheme;

        public static MainWindow MainWindow { get; set; }

        /// <summary>
        /// False while MainWindow is null or hidden.
        /// </summary>
        public bool MainFormReady => MainWindow?.Visible == true;

        /// <summary>
        /// The theme shown: the one chosen, or for the system's own look, dark when GTK prefers
        /// dark or its theme name says so.
        /// </summary>
        public Theme Theme => uiTheme switch
        {
            CommonUITheme.Dark => Theme.Dark,
            CommonUITheme.Light => Theme.Light,
            _ => Gtk.Settings.Default?.ApplicationPreferDarkTheme == true || Gtk.Settings.Default?.ThemeName?.Contains("dark", StringComparison.OrdinalIgnoreCase) == true ? Theme.Dark : Theme.Light
        };

        public void SetUITheme(CommonUITheme theme)
        {
            // This is stored before the invoke so that Theme, which is read inside it, already
            // reflects the new choice.
            uiTheme = theme;
            ThreadManager.InvokeAndReturn(() =>
            {
                // Mac and any value other than Dark or Light reach Theme's default branch, so
                // Avalonia then follows GTK's own dark preference or theme name.
                if (Avalonia.Application.Current != null)
                {
                    Avalonia.Application.Current.RequestedThemeVariant = Theme == Theme.Dark ? ThemeVariant.Dark : ThemeVariant.Light;
                }

                // For Mac, GTK's dark preference is left as it is. Any other choice, including the
                // system look, sets it true only for Dark.
                if (Gtk.Settings.Default != null && theme != CommonUITheme.Mac)
                    Gtk.Settings.Default.ApplicationPreferDarkTheme = theme == CommonUITheme.Dark;

                // InvokeAndReturn needs a value, and this one is discarded.
                return true;
            });
        }

        public void ShowErrorMessage(string message, bool showDetails, bool modal)
        {
            // showDetails and modal are not used: every error shows as a modal dialog with a
            // single OK button.
            ShowMessage(MessageType.Error, message);
        }

        public void ShowValidationMessage(string message)
        {
            ShowMessage(MessageType.Warning, message);
        }

        /// <summary>
        /// The index of the button pressed, -1 when the dialog is closed without one.
        /// </summary>
        public int ShowActionsMessageWithInformativeText(Daldevel.Drawing.Image image, string message, string informativeText, string[] buttons)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                // Passing message as the argument of "{0}" keeps any braces in it from being read
                // as format items.
                using var dialog = new MessageDialog(MainWindow, DialogFlags.Modal, MessageType.Question, ButtonsType.None, false, "{0}", message)
                {
                    Title = ApplicationManager.ApplicationName,
                    SecondaryText = informativeText
                };
                if (image?.Pixbuf != null)
                    dialog.Image = new Gtk.Image(image.Pixbuf) { Visible = true };

                for (var i = 0; i < buttons.Length; i++)
                {
                    // Each button's response id is its index, so Run returns that index directly.
                    dialog.AddButton(buttons[i], i);
                }

                var response = dialog.Run();
                // Closing the dialog without a button gives a negative id. For example, the
                // window's close button gives ResponseType.DeleteEvent (-4), which becomes -1.
                return response >= 0 && response < buttons.Length ? response : -1;
            });
        }

        public DialogResult ShowCertificatePrompt(X509Certificate2 certificate, X509Chain chain, SslPolicyErrors? sslPolicyErrors)
        {
            // Chain status texts are trimmed and empty ones dropped; a null chain adds no lines.
            var chainStatus = chain?.ChainStatus.Select(s => s.StatusInformation.Trim()).Where(s => s.Length > 0) ?? Enumerable.Empty<string>();
            // The first line is always the policy errors, or None when none were passed. For
            // example, RemoteCertificateNameMismatch with a null chain gives just that one line.
            return ShowCertificateDialog(certificate, string.Join(Environment.NewLine, new[] { (sslPolicyErrors ?? SslPolicyErrors.None).ToString() }.Concat(chainStatus)));
        }

        public DialogResult ShowCertificatePrompt(ConnectionEngine engine, X509Certificate2 certificate, SslPolicyErrors sslPolicyErrors)
        {
            // engine is not used here; only the policy errors are listed.
            return ShowCertificateDialog(certificate, sslPolicyErrors.ToString());
        }

        public void ShowOpenPanel(string filter, bool multiple, Action<string[]> onSelected)
        {
            var files = ThreadManager.InvokeAndReturn(() =>
            {
                using var dialog = new FileChooserDialog("Open", MainWindow, FileChooserAction.Open, "Cancel", ResponseType.Cancel, "Open", ResponseType.Accept)
                {
                    SelectMultiple = multiple
                };

                // A filter is "Name|pattern;pattern", pairs separated by '|'.
                var parts = (filter ?? string.Empty).Split('|');
                // i + 1 < parts.Length drops a trailing name that has no patterns. For example,
                // "Text|*.txt;*.log|All|*" gives two filters: Text with two patterns and All with
                // one. A null or empty filter adds none.
                for (var i = 0; i + 1 < parts.Length; i += 2)
                {
                    var fileFilter = new FileFilter { Name = parts[i] };
                    foreach (var pattern in parts[i + 1].Split(';'))
                    {
                        fileFilter.AddPattern(pattern);
                    }

                    dialog.AddFilter(fileFilter);
                }

                // Any response but Accept, such as Cancel or closing the dialog, gives an empty
                // array.
                return dialog.Run() == (int)ResponseType.Accept ? dialog.Filenames : Array.Empty<string>();
            });

            // onSelected runs after the dialog is gone, on the caller's thread rather than inside
            // the invoke. It runs after a cancel as well, then with an empty array.
            onSelected(files);
        }

        public (uint, uint) PushStatusNotification(string message)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                if (MainWindow == null)
                    return (0u, 0u);

                var contextId = MainWindow.StatusBar.GetContextId(StatusContext);
                // RemoveStatusNotification needs this (context, message) pair to take the message
                // off again.
                return (contextId, MainWindow.StatusBar.Push(contextId, message));
            });
        }

        public void RemoveStatusNotification(uint contextId, uint messageId)
        {
            ThreadManager.InvokeAndReturn(() =>
            {
                // Does nothing while there is no main window.
                MainWindow?.StatusBar.Remove(contextId, messageId);
                return true;
            });
        }

        /// <summary>
        /// Error and validation messages share this dialog; they differ only in its icon.
        /// </summary>
        private static void ShowMessage(MessageType type, string message)
        {
            ThreadManager.InvokeAndReturn(() =>
            {
                using var dialog = new MessageDialog(MainWindow, DialogFlags.Modal, type, ButtonsType.Ok, false, "{0}", message)
                {
                    Title = ApplicationManager.ApplicationName
                };
                dialog.Run();
                return true;
            });
        }

        /// <summary>
        /// Shows the certificate and asks what to do with it: accept it once (OK), always (Yes),
        /// refuse it (No), or cancel (Cancel).
        /// </summary>
        private static DialogResult ShowCertificateDialog(X509Certificate2 certificate, string errors)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                // The secondary text lists the certificate's fields first, then the errors.
                var details = $"Subject: {certificate.Subject}\nIssuer: {certificate.Issuer}\nExpires: {certificate.GetExpirationDateString()}\nThumbprint: {certificate.Thumbprint}\n\nErrors: {errors}";
                using var dialog = new MessageDialog(MainWindow, DialogFlags.Modal, MessageType.Warning, ButtonsType.None, false, "{0}", "The server's certificate is not trusted.")
                {
                    Title = ApplicationManager.ApplicationName,
                    SecondaryText = details
                };
                // The response ids are the DialogResult values themselves, so the answer needs no
                // mapping.
                dialog.AddButton("Accept once", (int)DialogResult.OK);
                dialog.AddButton("Always accept", (int)DialogResult.Yes);
                dialog.AddButton("Refuse", (int)DialogResult.No);
                dialog.AddButton("Cancel", (int)DialogResult.Cancel);
                var response = dialog.Run();
                // Closing without a button gives a negative id, which becomes Cancel. A value
                // outside the enum, or None (0), also becomes Cancel.
                return Enum.IsDefined(typeof(DialogResult), response) && response > 0 ? (DialogResult)response : DialogResult.Cancel;
            });
        }
    }
}
