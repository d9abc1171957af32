using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class CertificateHelper
    {
        /// <summary>
        /// The host a TLS validation callback is about, from the object it passes as sender; null
        /// when the sender does not tell.
        /// </summary>
        public static string GetHostname(object sender)
        {
            switch (sender)
            {
                case HttpRequestMessage request:
                    return request.RequestUri?.Host;
                case SslStream stream when !string.IsNullOrEmpty(stream.TargetHostName):
                    return stream.TargetHostName;
                case WebRequest webRequest:
                    return webRequest.RequestUri?.Host;
                case Uri uri:
                    return uri.Host;
                case string host when !string.IsNullOrEmpty(host):
                    return host;
                case Socket { RemoteEndPoint: DnsEndPoint dnsEndPoint }:
                    return dnsEndPoint.Host;
                case Socket { RemoteEndPoint: IPEndPoint ipEndPoint }:
                    return ipEndPoint.Address.ToString();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fills a missing host name from the sender, then from the certificate's own DNS name.
        /// </summary>
        public static void ResolveHostname(ref string hostname, object sender, X509Certificate2 certificate)
        {
            if (string.IsNullOrEmpty(hostname))
                hostname = GetHostname(sender);

            if (string.IsNullOrEmpty(hostname) && certificate != null)
                hostname = certificate.GetNameInfo(X509NameType.DnsName, false);
        }
    }
}
