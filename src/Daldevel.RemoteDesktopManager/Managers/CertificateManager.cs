/*
 * Host names are lowercased before use, so lookups ignore case, and certificates are matched by
 * thumbprint alone. The run-time set is locked on each access, while the saved dictionary is read
 * and written without a lock, and each remember call then calls SaveOptionsSensitive.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The server certificates the user accepted: for this run (host and certificate pairs), and
    /// for good (thumbprint by host, in the sensitive options).
    /// </summary>
    public static class CertificateManager
    {
        /// <summary>
        /// Pairs accepted for this run only; they are lost when the process ends, and adding the
        /// same pair twice keeps one copy.
        /// </summary>
        private static readonly HashSet<(string, string)> HostCertificatePairs = new HashSet<(string, string)>();

        public static bool FindCertificateHostPair(string hostname, X509Certificate2 certificate)
        {
            lock (HostCertificatePairs)
            {
                // Example: SRV01 and srv01 give the same key, so a pair added for one is found for
                // the other.
                return HostCertificatePairs.Contains((Key(hostname), certificate.Thumbprint));
            }
        }

        public static void AddHostCertificatePair(string hostname, X509Certificate2 certificate)
        {
            lock (HostCertificatePairs)
            {
                HostCertificatePairs.Add((Key(hostname), certificate.Thumbprint));
            }
        }

        public static bool IsCertificateKnownForHost(X509Certificate2 certificate, string hostname)
        {
            // Only one thumbprint is kept per host, so remembering a new certificate for a host
            // makes its old one unknown.
            return OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.TryGetValue(Key(hostname), out var thumbprint) && thumbprint == certificate.Thumbprint;
        }

        public static void RememberCertificateForHost(X509Certificate2 certificate, string hostname)
        {
            OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.AddOrUpdate(Key(hostname), certificate.Thumbprint);
            OptionManager.SaveOptionsSensitive();
        }

        private static string Key(string hostname)
        {
            // A null host name becomes the empty string, so all null host names share one key.
            return (hostname ?? string.Empty).ToLowerInvariant();
        }
    }
}
