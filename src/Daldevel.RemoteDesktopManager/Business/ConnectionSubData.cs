namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Keeps the data of an entry that its XML form leaves out, to put back on a copy made from
    /// that form.
    /// </summary>
    public class ConnectionSubData
    {
        private readonly TempConnectionData tempConnectionData;

        public ConnectionSubData(Connection connection)
        {
            tempConnectionData = connection.TempConnectionData;
        }

        public void Restore(Connection connection)
        {
            connection.TempConnectionData = tempConnectionData;
        }
    }
}
