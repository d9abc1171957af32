/*
 * The login prompt's view model, used both ways: the caller sets the caption and the flags, the
 * view binds to them, and once the window closes the caller reads Password and Result.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.AvaloniaUI.ViewModels
{
    /// <summary>
    /// What the login prompt asks, and what it was answered.
    /// </summary>
    public class LoginPromptParameters : INotifyPropertyChanged
    {
        private string password = string.Empty;

        public LoginPromptParameters(ConnectionEngine engine, string caption)
        {
            Engine = engine;
            Caption = caption;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ConnectionEngine Engine { get; }

        public string Caption { get; }

        public bool ShowPassword { get; set; }

        /// <summary>
        /// Has no change notification, so it is set before the view binds.
        /// </summary>
        public bool PasswordMustBeFilled { get; set; }

        public string OkButtonText { get; set; } = "OK";

        public string Password
        {
            get => password;
            set
            {
                // Null becomes empty, so CanAccept can read Length safely.
                password = value ?? string.Empty;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Password)));
                // CanAccept is computed from the password, so it is announced here for the OK
                // button to update.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanAccept)));
            }
        }

        /// <summary>
        /// OK is possible unless a password is required and none is typed.
        /// </summary>
        public bool CanAccept => !PasswordMustBeFilled || password.Length > 0;

        /// <summary>
        /// Stays Cancel unless a button sets it, so closing the window from its frame counts as
        /// Cancel.
        /// </summary>
        public DialogResult Result { get; set; } = DialogResult.Cancel;
    }
}
