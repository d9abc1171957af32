/*
 * Macro session tools cannot run standalone, and their runner starts nothing: every run fails,
 * because this build holds no session windows.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class MacroSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Macro;

        public override bool CanExecuteStandalone => false;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Macro session tools type into an open session, and this build holds no session windows.");
    }
}
