/*
 * The login prompt window, built in code. Its bindings resolve against the DataContext that
 * ViewLocator.Build sets after construction, so the constructor needs no view model. OK and Cancel
 * write their DialogResult into the view model and then close, which ends AvaloniaViewPresenter's
 * wait.
 */
using System.Windows.Forms;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Daldevel.RemoteDesktopManager.AvaloniaUI.ViewModels;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.AvaloniaUI.Views
{
    /// <summary>
    /// The login prompt: the caption, the password, OK and Cancel. Its view model is a
    /// LoginPromptParameters.
    /// </summary>
    public class LoginPromptView : Window
    {
        public LoginPromptView()
        {
            Title = ApplicationManager.ApplicationName;
            Width = 380;
            // The width stays fixed at 380 while the height follows the content.
            SizeToContent = SizeToContent.Height;
            CanResize = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var caption = new TextBlock();
            caption.Bind(TextBlock.TextProperty, new Binding(nameof(LoginPromptParameters.Caption)));

            var password = new TextBox { PasswordChar = '•', Name = "Password" };
            // TwoWay, so each typed character goes into the view model's Password.
            password.Bind(TextBox.TextProperty, new Binding(nameof(LoginPromptParameters.Password)) { Mode = BindingMode.TwoWay });
            // When ShowPassword is false, only the caption and the buttons remain.
            password.Bind(IsVisibleProperty, new Binding(nameof(LoginPromptParameters.ShowPassword)));

            // IsDefault lets Enter press OK.
            var ok = new Button { IsDefault = true, MinWidth = 80, HorizontalContentAlignment = HorizontalAlignment.Center };
            ok.Bind(ContentProperty, new Binding(nameof(LoginPromptParameters.OkButtonText)));
            // Disabled while a required password is empty; it updates because the Password setter
            // also announces CanAccept.
            ok.Bind(IsEnabledProperty, new Binding(nameof(LoginPromptParameters.CanAccept)));
            ok.Click += (_, _) => Close(DialogResult.OK);

            // IsCancel lets Escape press Cancel.
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 80, HorizontalContentAlignment = HorizontalAlignment.Center };
            cancel.Click += (_, _) => Close(DialogResult.Cancel);

            Content = new StackPanel
            {
                Margin = new Avalonia.Thickness(16),
                Spacing = 12,
                Children =
                {
                    caption,
                    password,
                    new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Spacing = 8, Children = { ok, cancel } }
                }
            };

            // Waits until the window opens, when focus can land, so typing goes straight into the
            // password box.
            Opened += (_, _) => password.Focus();
        }

        private void Close(DialogResult result)
        {
            // With any other DataContext the window still closes, but no answer is recorded.
            if (DataContext is LoginPromptParameters parameters)
                parameters.Result = result;

            // Calls the base Window.Close, not the private overload above.
            Close();
        }
    }
}
