/*
 * Describes the report session tool; its runner receives only a message explaining that this build
 * has no report window, not a program.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class ReportSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Report;

        public override BaseSessionToolRunner CreateRunner() => new BaseSessionToolRunner("Report session tools show their report in a window of their own, and this build holds none.");
    }
}
