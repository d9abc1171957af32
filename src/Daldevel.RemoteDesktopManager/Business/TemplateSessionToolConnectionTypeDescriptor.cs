/*
 * Describes the template session tool, which needs an entry to run against; its runner only
 * carries a message that this build has no session windows.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class TemplateSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Template;

        public override bool CanExecuteStandalone => false;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Template session tools open a new session from the template, and this build holds no session windows.");
    }
}
