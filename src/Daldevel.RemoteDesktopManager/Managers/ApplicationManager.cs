/*
 * Holds application-wide state and services: it lazily creates the application descriptor, answers
 * environment questions (container, platform, bitness), times startup, runs shutdown and restart,
 * and validates TLS server certificates. ValidateCertificate works under CertificateLock and
 * checks four things in order: a short-lived list of aborted certificates, thumbprints the user
 * trusted permanently, and thumbprints trusted for this session. It then builds the chain, and a
 * certificate it cannot accept is queued in PendingCertificatePrompts. ShowCertificatePrompt
 * writes the user's answer back into those same stores. StartingApplication must run before
 * ApplicationLoaded for the startup time to be measured.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Text;
using System.Windows.Forms;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Kernel;
using System.Reflection;
using Daldevel.NativeSessions;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ApplicationManager
    {
        /// <summary>
        /// Backing field for Descriptor. It stays null until the first read or an explicit set.
        /// </summary>
        private static ApplicationDescriptor descriptor;
	      /// <summary>
	      /// Stays null until StartingApplication runs, so StartupElapsedMilliseconds returns null
	      /// before that call.
	      /// </summary>
	      private static Stopwatch startupWatch = null;

        [System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices")]
        private static extern bool AXIsProcessTrustedWithOptions(IntPtr options);

        public static string ApplicationName
        {
            get { return ApplicationManager.Descriptor.ApplicationName; }
        }


        /// <summary>
        /// Each read allocates a new list and array and concatenates three sources in a fixed
        /// order: connection types first, then session tools, then credentials.
        /// </summary>
        public static IConnectionTypeDescriptor[] ConnectionTypeDescriptors
        {
            get
            {
                var descriptors = new List<IConnectionTypeDescriptor>();

                descriptors.AddRange(ConnectionTypeManager.Descriptors);
                descriptors.AddRange(SessionToolTypeManager.Descriptors);
                descriptors.AddRange(CredentialTypeManager.Descriptors);

                return descriptors.ToArray();
            }
        }

        /// <summary>
        /// The custom accessors forward to a private delegate so that Dispose can raise it
        /// directly.
        /// </summary>
        public static event EventHandler ApplicationClosing
        {
            add { applicationclosing += value; }
            remove { applicationclosing -= value; }
        }

        private static EventHandler applicationclosing;

        /// <summary>
        /// When no descriptor has been set, the first read creates a
        /// RemoteDesktopManagerDescriptor. Setting null makes the next read create a fresh one.
        /// </summary>
        public static ApplicationDescriptor Descriptor
        {
            get
            {
                if (descriptor != null) return descriptor;
                descriptor = new RemoteDesktopManagerDescriptor();
                return descriptor;
            }
            set { ApplicationManager.descriptor = value; }
        }

        /// <summary>
        /// Starts as true and only internal code can clear it.
        /// </summary>
        public static bool DesignMode { get; internal set; } = true;

        public static bool InDesign { get; internal set; }

        public static int InitialHttpBrowserLinkerPort { get; set; }

        public static bool InitialSupportsAutomaticGraphicsSwitching { get; set; }

        public static bool Is32Bit
        {
            get { return SystemUtils.RunningInX86; }
        }

        public static bool Is64Bit
        {
            get { return !SystemUtils.RunningInX86; }
        }

        public static bool IsAgent
        {
            get { return ApplicationManager.Descriptor.ApplicationType == ApplicationType.Agent; }
        }

        public static bool IsAppImage
        {
            get {

               // Only the upper-case CONTAINER variable is checked, compared after lowering its
               // value. An unset variable gives null, which makes the result false.
               return Environment.GetEnvironmentVariable("CONTAINER")?.ToLower() == "appimage";
            }
        }

        public static bool IsClosing { get; set; }

        public static bool IsDVLSConsole
        {
            get { return false; }
        }

        public static bool IsExiting { get; set; }

        public static bool IsFlatpak
        {
            get {
                // Both the lower-case and upper-case variable names are tried because environment
                // variable names are case-sensitive on Linux.
                return Environment.GetEnvironmentVariable("container")?.ToLower() == "flatpak" ||
                       Environment.GetEnvironmentVariable("CONTAINER")?.ToLower() == "flatpak";
            }
        }

        public static bool IsLauncher
        {
            get { return false; }
        }

        public static bool IsMac
        {
            // PlatformID.Unix is accepted as well, so this also returns true on Linux hosts.
            get { return Environment.OSVersion.Platform == PlatformID.MacOSX || Environment.OSVersion.Platform == PlatformID.Unix || (int)Environment.OSVersion.Platform == 128; }
        }

        public static bool IsRemoteDesktopManager
        {
            get { return ApplicationManager.Descriptor.ApplicationType == ApplicationType.RemoteDesktopManager; }
        }


        public static bool IsSleeping { get; set; }

        public static string MemoryUsageText
        {
            get
            {
                // Fills a resource format string with the current memory usage and the MB unit
                // label.
                return String.Format(UIResources.lblMemoryUsageValue,
                    SystemManager.CurrentMemoryUsage, UIResources.lblMB);

            }

        }
		 public static bool Restarting { get; private set; }

        public static string RunningSinceText
        {
            get
            {
                // Measures from StartDateTime, which is set when the class is initialized, not
                // when the process starts.
                return String.Format(UIResources.lblRunningSinceValue,
                    FormatManager.FormatTimeSpan(DateTime.Now - ApplicationManager.StartDateTime));

            }

        }

        /// <summary>
        /// Initialized the first time the static class is touched.
        /// </summary>
        public static DateTime StartDateTime { get; private set; } = DateTime.Now;

        /// <summary>
        /// Keeps growing between StartingApplication and ApplicationLoaded, and is frozen once the
        /// watch stops.
        /// </summary>
        public static long? StartupElapsedMilliseconds => ApplicationManager.startupWatch?.ElapsedMilliseconds;

        public static string Version
        {
            get
            {
                return SystemManager.AssemblyVersion.ToString();
	          }
        }

        public static void ApplicationLoaded()
        {
            // The null-conditional call makes this a no-op when StartingApplication was never
            // called.
            startupWatch?.Stop();
        }

        /// <summary>
        /// Builds one text report per certificate. Each report covers names, issuer, expiry,
        /// thumbprint, revocation settings, the chain build result, the name-mismatch flag, every
        /// chain element, a UTC timestamp and the certutil output. The same chain object is rebuilt
        /// for each certificate, so each element listing reflects that certificate's Build call.
        /// </summary>
        public static string DiagnoseCertificate(X509Certificate2Collection certificates, X509Chain chain, SslPolicyErrors? sslPolicyErrors)
        {

            // Returns an empty report when there are no certificates or no chain to build.
            if (certificates == null || certificates.Count <= 0 || chain == null)
            {
                return string.Empty;
            }
            bool revocationCheck = OptionManager.Options.CheckForServerCertificateRevocation;


            // For example, an option of true with a policy of 2 disables the check, while a policy
            // of 0 leaves the option's value in force.
            switch (PolicyManager.Policy.CheckForServerCertificateRevocation) //0 = No Policy, 1 = On, 2 = Off
            {
                case 1:
                    revocationCheck = true;
                    break;
                case 2:
                    revocationCheck = false;
                    break;
            }


            // These settings change the caller's chain object and remain on it after the method
            // returns.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            if (!revocationCheck)
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            }

            string msg = string.Empty;
            foreach (X509Certificate2 cert in certificates)
            {
                var crlf = Environment.NewLine;

                msg = msg + "================================================" + crlf;
                msg = msg + "==============CERTIFICATE  DIAGNOSTIC FOR " + cert.GetNameInfo(X509NameType.SimpleName, false) + " =================" +
                      crlf;
                msg = msg + "ISSUED TO : " + cert.GetNameInfo(X509NameType.SimpleName, false) + crlf;
                msg = msg + "ISSUER : " + cert.Issuer + crlf;
                msg = msg + "EXPIRATION : " + cert.GetExpirationDateString() + crlf;
                msg = msg + "THUMBPRINT : " + cert.Thumbprint + crlf;
                msg = msg + "REVOCATION MODE : " + chain.ChainPolicy.RevocationMode.ToString() + crlf;
                msg = msg + "REVOCATION FLAG : " + chain.ChainPolicy.RevocationFlag.ToString() + crlf;
                // Build returns whether the chain is valid and also fills ChainElements, which the
                // loop below reads.
                msg = msg + "CERTIFICATE VALID : " + chain.Build(cert).ToString() + crlf;

                msg = msg + "CERTIFICATE CHAIN :" + crlf;
                // A null sslPolicyErrors is reported as False.
                msg = msg + "HOSTNAME MISMATCH : " + (sslPolicyErrors.HasValue && sslPolicyErrors.Value.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch)).ToString() + crlf;
                msg += crlf;
                for (int i = 0; i < chain.ChainElements.Count; i++)
                {
                    var element = chain.ChainElements[i];
                    // An element counts as valid only when it has no status entries at all.
                    bool valid = element.ChainElementStatus.Length == 0;
                    string validmsg = "Valid";
                    if (!valid)
                    {
                        validmsg = "Not Valid";
                    }

                    // Index 0 is the leaf and the last index is the root. A one-element chain is
                    // labelled only as the leaf, and the root's status entries are never printed.
                    if (i == 0)
                    {
                        msg = msg + "[LEAF] - " + validmsg + " - " + element.Certificate.Subject + crlf;
                        if (!valid)
                        {
                            foreach (X509ChainStatus status in element.ChainElementStatus)
                            {

                                msg = msg + "Certificate status : " + status.Status.ToString() + "," +
                                      status.StatusInformation;
                            }
                        }
                    }
                    else if (i == chain.ChainElements.Count - 1)
                    {
                        msg = msg + "[Root] - " + element.Certificate.Subject + crlf;
                    }
                    else
                    {
                        msg = msg + "[Intermediate] - " + validmsg + " - " + element.Certificate.Subject + crlf;
                        if (!valid)
                        {
                            foreach (X509ChainStatus status in element.ChainElementStatus)
                            {

                                msg = msg + "Certificate status : " + status.Status.ToString() + "," +
                                      status.StatusInformation;
                            }
                        }
                    }
                }

                // The "o" format gives a round-trip ISO 8601 timestamp.
                msg = msg + "TIME ISO-8601 UTC: " + DateTime.UtcNow.ToString("o") + crlf;
                msg = msg + "=================DIAGNOSE OUTPUT===================" + crlf;
                msg += DiagnoseCertificateInternal(cert);
                msg = msg + "=================DIAGNOSE END FOR " + cert.GetNameInfo(X509NameType.SimpleName, false) + "===================" + crlf;
            }

            return msg;
        }

        /// <summary>
        /// Exports the certificate as DER to a temp file, runs certutil -verify on that file and
        /// returns its standard output. Any exception is logged silently and produces an empty
        /// string.
        /// </summary>
        public static string DiagnoseCertificateInternal(X509Certificate certificate)
        {


            if (certificate == null)
            {
                return string.Empty;
            }

            try
            {
                string certificateFileName = Path.GetTempFileName();
                File.WriteAllBytes(certificateFileName, certificate.Export(X509ContentType.Cert));


                var process = new Process()
                {
                    StartInfo =
                            {
                                UseShellExecute = false,
                                RedirectStandardOutput = true,
                                CreateNoWindow = true,
                                FileName = "certutil.exe",
                                Arguments = "-verify " + certificateFileName
                            }
                };

                process.Start();
                // Standard output is read to the end before WaitForExit so the child process
                // cannot stall on a full output pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The temp file is deleted only after the process has finished with it.
                File.Delete(certificateFileName);
                return output;

            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex, true);
                return string.Empty;

            }
        }

        /// <summary>
        /// Sets the working directory to the executable's folder. If that path yields nothing, the
        /// executing assembly's location is used instead.
        /// </summary>
        public static void EnsureApplicationCurrentDirectory()
        {
            var fileAssemblyDir = Path.GetDirectoryName(FileManager.ExecutablePath);
            
            if (string.IsNullOrEmpty(fileAssemblyDir))
                fileAssemblyDir = Path.GetDirectoryName(SystemManager.AssemblyExecutingLocation);

            Directory.SetCurrentDirectory(fileAssemblyDir.NullToEmpty());
        }

        /// <summary>
        /// Disconnects the data source when auto-lock-on-close is explicitly True, then shuts down
        /// only if doExit is set. Every path returns true.
        /// </summary>
        public static bool ForceExit(ConnectionEngine engine, bool doExit = true, bool unattended = false, bool saveOpenedConnections = true, bool saveOptions = true)
        {
            if (ConnectionManager.DataSourceSettings.AutoLockOnClose == DefaultBoolean.True)
            {
                // Any value of AutoLockOnClose other than DefaultBoolean.True skips the
                // disconnect.
                LockManager.DisconnectDataSource(engine, AutoDisconnectState.ApplicationClose);
            }

            if (doExit)
                Daldevel.RemoteDesktopManager.Services.Application.Shutdown();

            return true;
        }

        /// <summary>
        /// Runs the shutdown steps in order: delete the temp directory, raise ApplicationClosing,
        /// then log off every data source that is logged in.
        /// </summary>
        public static void Dispose()
        {
            //try to delete the temporary file generated, sometimes it fails if the file is open
            var path = FileManager.TempDirectory;
            FileUtils.DeleteDirectory(path, true, true, true, false, Array.Empty<string>(), Array.Empty<string>(), new[] { Path.Combine(path, "org.sparkle-project.Sparkle") });

            var ds = ConnectionManager.DataSource;
            // Subscribers receive the active data source as sender. They run before the logoff
            // loop, so data sources are still logged in while handlers execute.
            applicationclosing?.Invoke(ds, EventArgs.Empty);
            
            try
            {
                foreach (var dataSource in DataSourceManager.DataSources)
                {
                    if (dataSource.IsLogged)
                    {
                        dataSource.Logoff(true, false);
                    }
                }
            }
            catch (Exception e)
            {
                // Outside development computers the exception is swallowed so that shutdown
                // continues.
                if(SystemManager.IsDevelopmentComputer) UIService.ShowErrorMessage(e.ToString(), false, false);
            }
            
        }

        public static void DoEvents()
        {
            // GLib replacement for System.Windows.Forms.Application.DoEvents()
            while (GLib.MainContext.Iteration()) // Process pending GLib events (timers, idle callbacks, etc.)
            {
            }
        }

        public static void Exit()
        {
            Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
        }

        /// <summary>
        /// Sets Restarting and blocks config saving before deleting the configuration files, so
        /// shutdown cannot write them back. It then launches a new instance with /Restarting
        /// through setsid, which detaches that instance into its own session so it outlives this
        /// process. On failure both flags are reset, but any files already deleted stay deleted.
        /// </summary>
        public static void ResetConfigurationAndRestart()
        {
            try
            {
                Restarting = true;
                OptionManager.DisableLocalConfigFileSaving = true;//if not the file is saved at shutdown
                FileManager.DeleteAllConfigurationFiles(); // DataSource.json, Local.json ...
                Process.Start(new ProcessStartInfo
                {
                    FileName = "/usr/bin/setsid",
                    UseShellExecute = false,
                    ArgumentList = { FileManager.ExecutablePath, "/Restarting" }
                });
                // Exit is reached only after Process.Start has succeeded.
                Exit();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false, true);
                Restarting = false;
                OptionManager.DisableLocalConfigFileSaving = false;
            }
        }

        /// <summary>
        /// Calls ForceExit with doExit false, so only the data-source disconnect happens there. It
        /// then starts OptionBaseFileName with /Restarting through the shell and exits. A failure
        /// is only logged.
        /// </summary>
        public static void RestartApplication()
        {
            if (!ForceExit(EngineCurrencyManager.CurrentUIEngine, false, false, true))
            {
                return;
            }
            try
            {
                Restarting = true;
                var startinfo = new ProcessStartInfo { FileName = ApplicationManager.Descriptor.OptionBaseFileName, Arguments = "/Restarting", UseShellExecute = true };
                Process.Start(startinfo);
                Exit();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false, true);
            }
        }

        /// <summary>
        /// A second call replaces the watch, so timing restarts from that call.
        /// </summary>
        public static void StartingApplication()
        {
          startupWatch = new Stopwatch();
          startupWatch.Start();
        }

        /// <summary>
        /// Resolves the hostname, shows the dialog on the UI thread, then records the answer under
        /// the lock. OK trusts the thumbprint for this host for the current session only. Yes
        /// stores it persistently without a host. Cancel or No marks the host and thumbprint as
        /// aborted so ValidateCertificate rejects them for 10 seconds. Any other result returns
        /// false and records nothing.
        /// </summary>
        public static bool ShowCertificatePrompt(ConnectionEngine engine, object sender, X509Certificate2 cert, X509Chain chain, SslPolicyErrors? sslPolicyErrors, string hostname)
        {
            EngineCurrencyManager.AssertNotNull(ref engine, true);

            Business.CertificateHelper.ResolveHostname(ref hostname, sender, cert);

            // The dialog runs before the lock is taken, so other validations are not blocked while
            // the user decides.
            var result = ThreadManager.InvokeAndReturn(
                () => UIService.ShowCertificatePrompt(cert, chain, sslPolicyErrors));

            lock (CertificateLock)
            {
                switch (result)
                {
                    case DialogResult.OK:
                        // Replaces any thumbprint previously accepted for this hostname.
                        KnownCertificatesMemory[hostname] = cert.Thumbprint;
                        return true;
                    case DialogResult.Yes:
                        OptionManager.OptionSensitive.ApplicationKnownCertificates.Add(cert.Thumbprint);
                        OptionManager.SaveOptionsSensitive();
                        return true;
                    case DialogResult.Cancel:
                    case DialogResult.No:
                        // The timestamp is shared by all hosts, so any abort restarts the
                        // 10-second window for every aborted entry.
                        abortedCertificatesTimestamp = DateTime.Now;
                        AbortedCertificates[hostname] = cert.Thumbprint;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true at once when errors are ignored by option or policy, or when no SSL errors
        /// were reported. A null sslPolicyErrors is not equal to None, so it goes through the full
        /// check.
        /// </summary>
        public static bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors? sslPolicyErrors = null, string hostname = null, bool prompt = true)
        {
            if (OptionManager.Options.IgnoreApplicationCertificateErrors ||
                PolicyManager.Policy.IgnoreApplicationCertificateErrors || sslPolicyErrors == SslPolicyErrors.None)
            {

                return true;
            }

            lock (CertificateLock)
            {
                // The certificate is wrapped in X509Certificate2 so its Thumbprint can serve as
                // the lookup value in every store below.
                X509Certificate2 c = new X509Certificate2(certificate);
                
                // The hostname is derived from the sender only when the caller passed none.
                hostname ??= Business.CertificateHelper.GetHostname(sender);

                Business.CertificateHelper.ResolveHostname(ref hostname, sender, c);
                if (string.IsNullOrEmpty(hostname))
                {
                    // The fallback key joins the sender's type name and the thumbprint, so the
                    // stores below still get a non-empty key.
                    var senderTypeName = sender.GetType().Name;
                    LogManager.LogSilentError(string.Format(MsgResources.CertificateValidationHostnameNotFoundForTypeX, senderTypeName), true);
                    //now resolved in CertificateHelper#ResolveHostname, but may still happen
                    hostname = senderTypeName + c.Thumbprint;
                }

                if (AbortedCertificates.Count > 0)
                {
                    // For example, if an abort is recorded at time t, a call at t+5 s with the
                    // same host and thumbprint returns false. A call at t+11 s clears the whole
                    // dictionary and continues with the checks.
                    if (abortedCertificatesTimestamp.AddSeconds(10) < DateTime.Now)
                    {
                        AbortedCertificates.Clear();
                    }
                    else if (AbortedCertificates.TryGetValue(hostname, out string aborted) && aborted == c.Thumbprint)
                    {
                        return false;
                    }
                }

                // A thumbprint accepted with Yes, which has no host, is moved to the host-bound
                // store here. From then on it is trusted only for this hostname.
                if (OptionManager.OptionSensitive.ApplicationKnownCertificates.Contains(c.Thumbprint))
                {
                    OptionManager.OptionSensitive.ApplicationKnownCertificates.Remove(c.Thumbprint);
                    OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.AddOrUpdate(hostname, c.Thumbprint);

                    return true;
                }

                // Because && binds tighter than ||, this matches either the persisted host-bound
                // thumbprint or the session thumbprint accepted with OK.
                if (OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.TryGetValue(hostname, out string hit) && hit == c.Thumbprint ||
                    KnownCertificatesMemory.TryGetValue(hostname, out string hit2) && hit2 == c.Thumbprint)
                {
                    return true;
                }

                // These revocation settings are applied to the caller's chain before it is built.
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;

                bool revocationCheck = OptionManager.Options.CheckForServerCertificateRevocation;

                // As in DiagnoseCertificate, a policy value of 1 (on) or 2 (off) overrides the
                // option.
                var revocationPolicy = PolicyManager.Policy.CheckForServerCertificateRevocation;
                if (revocationPolicy == 1 || revocationPolicy == 2) revocationCheck = revocationPolicy == 1;

                // Without internet access an online revocation lookup cannot succeed, so
                // revocation checking is turned off regardless of the option and the policy.
                if (!SystemManager.AllowInternetAccess) revocationCheck = false;

                if (!revocationCheck)
                {
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                }


                // Build's return value is not used here; ChainStatus is inspected afterwards
                // instead.
                using (DebugStopwatchManager.Create("Certificate Validation - Chain.Build", true, ProfilerLevel.Normal, false, false, ""))
                {
                    chain.Build(c);
                }


                // The flag starts true, so an empty ChainStatus also passes. For example,
                // [OfflineRevocation] returns true, while [UntrustedRoot, OfflineRevocation] falls
                // through to the prompt queue.
                bool onlyCRLOfflineErrors = true;
                foreach (X509ChainStatus s in chain.ChainStatus)
                {
                    if (!onlyCRLOfflineErrors) break;
                    // Each status holds one flag: only revocation-unknown and offline-revocation
                    // count as ignorable; any other status stops the loop.
                    if (s.Status != X509ChainStatusFlags.RevocationStatusUnknown && s.Status != X509ChainStatusFlags.OfflineRevocation)
                    {
                        onlyCRLOfflineErrors = false;
                    }
                }

                // A hostname mismatch always sends the certificate to the prompt path, however
                // clean the chain is.
                if (sslPolicyErrors.HasValue && sslPolicyErrors.Value.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch))
                {
                    onlyCRLOfflineErrors = false; // don't ignore chain errors, meh
                }

                if (onlyCRLOfflineErrors)
                {
                    return true;
                }

                if (OptionManager.Options.IsDebugLevel(DebugLevel.Debug))
                {
                    LogCertificateValidation(c, chain, sslPolicyErrors);
                }

                // Entries are keyed by thumbprint, so for a repeated thumbprint the first host,
                // chain and error set are kept.
                if (!PendingCertificatePrompts.ContainsKey(c.Thumbprint))
                {
                    PendingCertificatePrompts.Add(c.Thumbprint, Tuple.Create(c, chain, sslPolicyErrors, hostname));

                }
                //Not very elegant, but in case of a user dialog cancel, this timestamp is used to throttle reconnect spam.
                abortedCertificatesTimestamp = DateTime.Now;
                // Returning false here defers the decision to a later user prompt.
                return false;
            }
        }

        /// <summary>
        /// Runs a separate synchronous path through CertificateManager that uses neither
        /// CertificateLock nor the in-memory dictionaries. Yes remembers the certificate for the
        /// host and adds a host pair, while OK only adds the pair. Its fallback key uses the full
        /// type name, two spaces and the thumbprint, which differs from ValidateCertificate's
        /// fallback.
        /// </summary>
        public static bool ValidateCertificateCallback(ConnectionEngine engine, object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            string hostname = Business.CertificateHelper.GetHostname(sender);
            X509Certificate2 c =
                new X509Certificate2(certificate);
            if (hostname == null)
            {
                LogManager.LogSilentError(string.Format(MsgResources.CertificateValidationHostnameNotFoundForTypeX, sender.GetType().Name), true);
                hostname = sender.GetType() + "  " + c.Thumbprint;
            }
            // An existing host and certificate pair skips the prompt.
            bool pairKnown = CertificateManager.FindCertificateHostPair(hostname, c);

            if (errors == SslPolicyErrors.None || pairKnown || CertificateManager.IsCertificateKnownForHost(c, hostname))
            {
                return true;
            }

            DialogResult result = UIService.ShowCertificatePrompt(engine, c, errors);

            if (result == DialogResult.Yes)
            {
                CertificateManager.RememberCertificateForHost(c, hostname);
            }
            bool accepted = (result == DialogResult.OK || result == DialogResult.Yes);
            // The pair is checked again so that an already stored host pair is not added twice.
            if (accepted && !CertificateManager.FindCertificateHostPair(hostname, c))
            {
                CertificateManager.AddHostCertificatePair(hostname, c);
            }

            return accepted;
        }

        /// <summary>
        /// Produces upper-case hex with two characters per byte. For example, bytes {0x0A, 0xFF}
        /// give "0AFF", and a SHA-512 hash gives 128 characters.
        /// </summary>
        private static string GetStringFromHash(byte[] hash)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte t in hash)
            {
                result.Append(t.ToString("X2"));
            }
            return result.ToString();
        }

        /// <summary>
        /// DiagnoseCertificate resets the chain's revocation settings from the option and policy
        /// alone, without the internet-access override, and then builds the chain again.
        /// </summary>
        private static void LogCertificateValidation(X509Certificate2 certificate, X509Chain chain , SslPolicyErrors? sslPolicyErrors)
        {
            LogManager.LogDebug(ApplicationManager.DiagnoseCertificate(new X509Certificate2Collection(certificate), chain, sslPolicyErrors), DebugLevel.Debug, false);

        }

        /// <summary>
        /// Maps a hostname to a thumbprint the user rejected. Entries are honoured only within 10
        /// seconds of abortedCertificatesTimestamp.
        /// </summary>
        private static readonly Dictionary<string, string> AbortedCertificates = new ();
        /// <summary>
        /// Guards the three dictionaries and the abort timestamp across ValidateCertificate and
        /// ShowCertificatePrompt.
        /// </summary>
        private static readonly object CertificateLock = new object();
        /// <summary>
        /// Maps a hostname to a thumbprint accepted with OK for the current session only. Nothing
        /// here is persisted.
        /// </summary>
        private static readonly Dictionary<string, string> KnownCertificatesMemory = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by thumbprint. Each tuple keeps the certificate, chain, errors and hostname needed
        /// to prompt later.
        /// </summary>
        private static readonly Dictionary<string, Tuple<X509Certificate2, X509Chain, SslPolicyErrors?, string>> PendingCertificatePrompts = new Dictionary<string, Tuple<X509Certificate2, X509Chain, SslPolicyErrors?, string>>();

        /// <summary>
        /// Holds DateTime.MinValue until the first abort or queued prompt sets it.
        /// </summary>
        private static DateTime abortedCertificatesTimestamp;

        private static string applicationInstallIdHash;

        private static string applicationInstallUniqueID;

        /// <summary>
        /// On first use, loads the stored ID and hash, then recomputes the hex SHA-512 of the ID
        /// joined with the machine name. A mismatch, such as a different machine name, creates a
        /// new GUID, rehashes it, stores both values and saves the options.
        /// </summary>
        public static string ApplicationInstallUniqueID
        {
            get
            {
                // The result is cached in the static field, so later reads skip hashing as long as
                // it is non-empty.
                if (string.IsNullOrEmpty(applicationInstallUniqueID))
                {
                    applicationInstallUniqueID = OptionManager.OptionExtension.InstallationID;
                    applicationInstallIdHash = OptionManager.OptionExtension.InstallationIDHash;

                    string machineName = Environment.MachineName;
                    string verificationHash;
                    using (HashAlgorithm hashAlgorithm = new SHA512Managed())
                    {
                        verificationHash = ApplicationManager.GetStringFromHash(hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(applicationInstallUniqueID + machineName)));
                    }

                    // A stored hash that does not match the recomputed one, including a missing
                    // stored hash, leads to a freshly generated ID.
                    if (applicationInstallIdHash != verificationHash)
                    {
                        applicationInstallUniqueID = Guid.NewGuid().ToString();

                        using (HashAlgorithm hashAlgorithm = new SHA512Managed())
                        {
                            applicationInstallIdHash = ApplicationManager.GetStringFromHash(hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(applicationInstallUniqueID + machineName)));
                        }

                        OptionManager.OptionExtension.InstallationID = applicationInstallUniqueID;
                        OptionManager.OptionExtension.InstallationIDHash = applicationInstallIdHash;
                        OptionManager.SaveOptionExtension();
                    }
                }

                return applicationInstallUniqueID;
            }
        }
    }
}
