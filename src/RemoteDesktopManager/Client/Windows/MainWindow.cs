/*
 * The GTK main window. The constructor builds a name label and a status bar, registers the window
 * with GtkUIService and shows it; once shown, it finishes startup. Closing the window does not
 * destroy it directly but asks Application.Shutdown, whose ShuttingDown event the client answers
 * by ending the program.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// The main window: the program's name and version, and the status bar that status
    /// notifications use. Closing it shuts the program down.
    /// </summary>
    public class MainWindow : Window
    {
        private readonly bool firstLaunch;

        public MainWindow(bool firstLaunch) : base(ApplicationManager.ApplicationName)
        {
            this.firstLaunch = firstLaunch;
            SetDefaultSize(900, 600);
            Icon = ApplicationManager.Descriptor.ApplicationIcon?.Pixbuf;

            // NoShowAll keeps the bar hidden through ShowAll when the option is off.
            StatusBar = new Statusbar { NoShowAll = !OptionManager.Options.ShowStatusBar };
            var content = new Box(Orientation.Vertical, 0);
            content.PackStart(new Label(ApplicationManager.ApplicationName + " " + ApplicationManager.Version), true, true, 0);
            content.PackEnd(StatusBar, false, false, 0);
            Add(content);

            // Shown fires after ShowAll below, so the startup steps run once the window is on
            // screen.
            Shown += (_, _) => OnMainFormReady();
            DeleteEvent += (_, args) =>
            {
                // Stops GTK from destroying the window itself; the program ends through the
                // shutdown event instead.
                args.RetVal = true;
                Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
            };

            // Registered before ShowAll, so the UI service already has the window when Shown
            // fires.
            Daldevel.RemoteDesktopManager.Services.GtkUIService.MainWindow = this;
            ShowAll();
        }

        public Statusbar StatusBar { get; }

        private void OnMainFormReady()
        {
            ApplicationManager.ApplicationLoaded();
            StatusNotificationManager.ShowTimedStatusNotification($"{ApplicationManager.ApplicationName} started in {ApplicationManager.StartupElapsedMilliseconds} ms", 10);
            // firstLaunch is the client's flag for no option file existing before this start.
            EditionMigrationManager.AttemptToMigrate(firstLaunch);
        }
    }
}
