namespace Daldevel.RemoteDesktopManager.Business
{
    public static class BusinessHelper
    {
        /// <summary>
        /// The value of propertyName on source, or on its containerName property when one is
        /// given; null when either is missing.
        /// </summary>
        public static object GetProperty(object source, string containerName, string propertyName)
        {
            if (!string.IsNullOrEmpty(containerName))
                source = source?.GetType().GetProperty(containerName)?.GetValue(source);

            return source?.GetType().GetProperty(propertyName)?.GetValue(source);
        }

        /// <summary>
        /// "host" and 8080 give "host:8080"; a host that already names a port, or no port, is kept.
        /// </summary>
        public static string AddPortToHost(string host, int port)
        {
            if (string.IsNullOrEmpty(host) || port <= 0)
                return host;

            if (System.Text.RegularExpressions.Regex.IsMatch(host, @"(^|[^:]):\d+/?$"))
                return host;

            return host + ":" + port;
        }
    }
}
