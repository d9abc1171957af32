/*
 * Chooses and builds the IWebProxy used for outgoing web requests, based on the DefaultProxy
 * options or on explicitly passed ProxySettings. SystemSetting reads the proxy from the
 * http_proxy, https_proxy, all_proxy and no_proxy environment variables. When none of those is set
 * under GNOME, it reads GNOME's GSettings proxy schema. If no system proxy can be built, it falls
 * back to HttpClient.DefaultProxy. Custom builds a WebProxy from an address, a bypass list and
 * credentials, and NoProxy uses a shared proxy that bypasses every host. The ApplyProxy overloads,
 * ApplyProxyGlobaly and CreateProxyHttpClientHandler apply the chosen proxy to a request, a
 * handler or the process-wide defaults.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers;

public static class ProxyManager
{
    /// <summary>
    /// Returns credentials parsed from the user-info part of the system proxy URIs. It answers only
    /// for a URI equal to one of the two proxy URIs and gives null for any other.
    /// </summary>
    private class HttpEnvironmentProxyCredentials: ICredentials
    {
        private Uri httpProxy;
        private NetworkCredential httpProxyCred;
        private Uri httpsProxy;
        private NetworkCredential httpsProxyCred;

        public HttpEnvironmentProxyCredentials(Uri httpProxy, NetworkCredential httpCred, Uri httpsProxy, NetworkCredential httpsCred)
        {
            this.httpProxy = httpProxy;
            this.httpProxyCred = httpCred;
            this.httpsProxy = httpsProxy;
            this.httpsProxyCred = httpsCred;
        }

        /// <summary>
        /// Returns null when neither proxy URI carries usable user info, so the proxy ends up with
        /// no credentials at all.
        /// </summary>
        public static HttpEnvironmentProxyCredentials TryCreate(Uri httpProxy, Uri httpsProxy)
        {
            NetworkCredential httpCred = null;
            NetworkCredential httpsCred = null;

            if (httpProxy != null)
            {
                // userinfo is everything before the first ',' or '@' found in uri
                httpCred = GetCredentialsFromString(httpProxy.UserInfo);
            }

            if (httpsProxy != null)
            {
                // userinfo is everything before the first ',' or '@' found in uri
                httpsCred = GetCredentialsFromString(httpsProxy.UserInfo);
            }

            if (httpCred != null || httpsCred != null)
            {
                return new HttpEnvironmentProxyCredentials(httpProxy, httpCred, httpsProxy, httpsCred);
            }

            return null;
        }

        public NetworkCredential GetCredential(Uri uri, string authType)
        {
            if (uri.Equals(httpProxy))
            {
                return httpProxyCred;
            }

            if (uri.Equals(httpsProxy))
            {
                return httpsProxyCred;
            }

            return null;
        }

        private static NetworkCredential GetCredentialsFromString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // We did not set any credentials but they are set in the user info.
            // We assume https_user:https_password@proxy:3128 format.
            if (value == ":")
            {
                // Yet empty :@proxy:3128 format means user disabled credentials.
                return CredentialCache.DefaultNetworkCredentials;
            }
            // Example: "CORP%5Cbob:pw" unescapes to "CORP\bob:pw". The first ':' splits off the
            // password "pw", then the first '\' gives domain "CORP" and user "bob". Without a ':'
            // the password stays empty.
            value = Uri.UnescapeDataString(value);
            string password = "";
            string domain = null;

            int index = value.IndexOf(':');
            if (index != -1)
            {
                password = value[(index + 1)..];
                value = value[..index];
            }

            index = value.IndexOf('\\');
            if (index != -1)
            {
                domain = value[..index];
                value = value[(index + 1)..];
            }
            return new NetworkCredential(value, password, domain);
        }
    }

    /// <summary>
    /// A system proxy that follows live GNOME settings. Host and port changes update the inherited
    /// URIs, and the "mode" key is read again on every GetProxy call.
    /// </summary>
    protected class GnomeSystemProxy : HttpSystemProxy
    {
        private readonly GLib.Settings proxySettings = new GLib.Settings("org.gnome.system.proxy");

        public GnomeSystemProxy(Uri httpProxy, Uri httpsProxy, string bypassList): base(httpProxy, httpsProxy, bypassList)
        {
            GLib.Settings httpProxySettings = proxySettings.GetChild("http");
            GLib.Settings httpsProxySettings = proxySettings.GetChild("https");

            // The handlers write through ref into the protected base fields. A settings change
            // therefore takes effect on the next GetProxy without building a new proxy.
            httpProxySettings.Changed += (object o, GLib.ChangedArgs args) =>
            {
                UpdateProxySettings(httpProxySettings, ref httpProxyUri);
            };
            httpsProxySettings.Changed += (object o, GLib.ChangedArgs args) =>
            {
                UpdateProxySettings(httpsProxySettings, ref httpsProxyUri);
            };
        }

        private string Mode
        {
            get { return proxySettings.GetString("mode"); }
        }

        public override Uri GetProxy(Uri destination)
        {
            // When GNOME's mode is "none", no proxy is used, whatever URIs were stored.
            if (Mode == "none")
            {
                return null;
            }

            return base.GetProxy(destination);
        }

        private void UpdateProxySettings(GLib.Settings settings, ref Uri proxyUri)
        {
            string host = settings.GetString("host");
            int port = settings.GetInt("port");
            proxyUri = HttpSystemProxy.GetUriFromString($"http://{host}:{port}");
        }
    }

    protected class HttpSystemProxy : IWebProxy
    {
        protected Uri httpProxyUri;
        protected Uri httpsProxyUri;
        private readonly string[] bypass;

        /// <summary>
        /// Credentials come from the user info in the proxy URIs (System), from the stored options
        /// (UserDefined), or are null for any other setting.
        /// </summary>
        protected HttpSystemProxy(Uri httpProxy, Uri httpsProxy, string bypassList)
        {
            httpProxyUri = httpProxy;
            httpsProxyUri = httpsProxy;

            Credentials = OptionManager.Options.DefaultProxy.ProxyCredentialSettingType switch
            {
                ProxyCredentialSettingType.System => HttpEnvironmentProxyCredentials.TryCreate(httpProxy, httpsProxy),
                ProxyCredentialSettingType.UserDefined => new NetworkCredential()
                {
                    Domain = OptionManager.Options.DefaultProxy.Domain,
                    UserName = OptionManager.Options.DefaultProxy.UserName,
                    Password = OptionManager.Options.DefaultProxy.Password,
                },
                _ => null,
            };

            // The no_proxy list is comma-separated. Entries are trimmed and empty ones are
            // dropped, so every stored entry has at least one character, as IsMatchInBypassList
            // requires. A null list leaves bypass null.
            bypass = bypassList?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        public ICredentials Credentials { get; set; }

        public static bool TryCreate(out IWebProxy proxy)
        {
            // The lower-case variable is read first. HTTP_PROXY is used only when
            // GATEWAY_INTERFACE is unset: under CGI, request headers appear as HTTP_* variables.
            Uri httpProxy = GetUriFromString(Environment.GetEnvironmentVariable("http_proxy"));
            if (httpProxy == null && Environment.GetEnvironmentVariable("GATEWAY_INTERFACE") == null)
                httpProxy = GetUriFromString(Environment.GetEnvironmentVariable("HTTP_PROXY"));

            Uri httpsProxy = GetUriFromString(Environment.GetEnvironmentVariable("https_proxy"));
            if (httpsProxy == null)
                httpsProxy = GetUriFromString(Environment.GetEnvironmentVariable("HTTPS_PROXY"));

            // all_proxy fills only the scheme that is still missing. Its lower-case form takes
            // precedence over ALL_PROXY.
            if (httpProxy == null || httpsProxy == null)
            {
                var allProxy = GetUriFromString(Environment.GetEnvironmentVariable("all_proxy"))
                               ?? GetUriFromString(Environment.GetEnvironmentVariable("ALL_PROXY"));
                if (httpProxy == null)
                    httpProxy = allProxy;

                if (httpsProxy == null)
                    httpsProxy = allProxy;
            }

            // GTK and KDE use their own proxy setting stored in a config file when
            // there is no configuration in the environment variables.
            if (httpProxy == null && httpsProxy == null)
            {
                string desktopEnv = SystemHelper.DesktopEnvironment.ToLower();
                if (desktopEnv.Contains("gnome")) //Gnome environnements
                {
                    return TryCreateFromGSettings(out proxy);
                }

                // Under KDE this gives false, so GetSystemProxy falls back to
                // HttpClient.DefaultProxy.
                if (desktopEnv.Contains("kde")) // Kde environnements
                {
                    return TryCreateFromKDEConfig(out proxy);
                }
            }

            string noProxy = Environment.GetEnvironmentVariable("no_proxy") ?? Environment.GetEnvironmentVariable("NO_PROXY");
            // Also reached when no variable is set outside GNOME and KDE. Both URIs are then null,
            // so GetProxy returns null and IsBypassed is true for every host.
            proxy = new HttpSystemProxy(httpProxy, httpsProxy, noProxy);
            return true;
        }

        public virtual Uri GetProxy(Uri destination)
        {
            // Plain http and ws destinations use the http proxy. Every other scheme, such as https
            // or wss, uses the https proxy.
            return IsUnsecured(destination.Scheme) ? httpProxyUri : httpsProxyUri;
        }

        public bool IsBypassed(Uri host) => GetProxy(host) == null || IsMatchInBypassList(host);

        protected static Uri GetUriFromString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            if (value.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                value = value.Substring(7);

            string username = null;
            string password = null;
            ushort port = 80;
            // The last '@' is used, so an unescaped '@' inside the password stays in the user
            // info.
            int index = value.LastIndexOf('@');
            if (index != -1)
            {
                string userinfo = value[..index];
                try
                {
                    // If the user info cannot be unescaped, it is kept as it was.
                    userinfo = Uri.UnescapeDataString(userinfo);
                }
                catch
                {
                    // ignored
                }

                value = value[(index + 1)..];
                index = userinfo.IndexOf(':', StringComparison.Ordinal);
                if (index == -1)
                {
                    username = userinfo;
                }
                else
                {
                    username = userinfo[..index];
                    password = userinfo[(index + 1)..];
                }
            }

            int closeBracket = value.IndexOf(']', StringComparison.Ordinal);
            index = value.LastIndexOf(':');

            string host;
            // A ':' before a ']' belongs to an IPv6 literal, not to a port. "[::1]" therefore
            // keeps port 80, while "[::1]:8080" gets host "[::1]" and port 8080.
            if (index == -1 || closeBracket != -1 && index < closeBracket)
            {
                host = value;
            }
            else
            {
                host = value[..index];

                int cur = index + 1;
                for (; cur < value.Length; cur++)
                {
                    if (!char.IsDigit(value[cur]))
                        break;
                }

                if (!ushort.TryParse(value.Substring(index + 1, cur - index - 1), out port))
                    return null;
            }

            try
            {
                // The user name and password are escaped again here, since the builder's URI
                // carries them in escaped form.
                var builder = new UriBuilder("http", host, port);
                if (username != null)
                {
                    builder.UserName = Uri.EscapeDataString(username);
                }

                if (password != null)
                {
                    builder.Password = Uri.EscapeDataString(password);
                }

                return builder.Uri;
            }
            catch
            {
                // ignored
            }

            return null;
        }

        private static bool IsUnsecured(string scheme)
        {
            return string.Equals(scheme, "http", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(scheme, "ws", StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryCreateFromGSettings(out IWebProxy proxy)
        {
            proxy = null;
            try
            {
                var settings = new GLib.Settings("org.gnome.system.proxy");
                string mode = settings.GetString("mode");

                // 'manual' mode - any proxy can be specific as system proxy
                if (mode == "none" || mode == "auto") // PAC proxies are not supported at this moment
                    return false;

                GLib.Settings httpProxySettings = settings.GetChild("http");
                string httpHost = httpProxySettings.GetString("host");
                int httpPort = httpProxySettings.GetInt("port");

                GLib.Settings httpsProxySettings = settings.GetChild("https");
                string httpsHost = httpsProxySettings.GetString("host");
                int httpsPort = httpsProxySettings.GetInt("port");

                // Joined with ',' to match the separator the constructor splits on.
                string ignoreHosts = string.Join(",", settings.GetStrv("ignore-hosts"));
                string httpProxy = httpHost.IsNullOrEmpty() ? null : $"http://{httpHost}:{httpPort}";
                string httpsProxy = httpsHost.IsNullOrEmpty() ? null : $"http://{httpsHost}:{httpsPort}";

                if (httpProxy.IsNullOrEmpty() && httpsProxy.IsNullOrEmpty())
                {
                    // Settings exists but proxy is not set, fallback to HTTP client defaults
                    return false;
                }

                // Any exception while reading GSettings, for example when the schema is not
                // available, makes the method return false, so the caller falls back.
                proxy = new GnomeSystemProxy(GetUriFromString(httpProxy), GetUriFromString(httpsProxy), ignoreHosts);
            }
            catch
            {
                return false;
            }
            return true;
        }

        private static bool TryCreateFromKDEConfig(out IWebProxy proxy)
        {
            proxy = null;
            return false;
        }

        private bool IsMatchInBypassList(Uri input)
        {
            if (bypass != null)
            {
                foreach (string entry in bypass)
                {
                    // A leading-dot entry such as ".example.com" matches "example.com" (the same
                    // length less the dot, compared from offset 1) and any host ending in
                    // ".example.com". Other entries must equal the host exactly. All comparisons
                    // ignore case.
                    if (entry[0] == '.')
                    {
                        if (entry.Length - 1 == input.Host.Length &&
                            string.Compare(entry, 1, input.Host, 0, input.Host.Length, StringComparison.OrdinalIgnoreCase) == 0 ||
                            input.Host.EndsWith(entry, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                    else if (string.Equals(entry, input.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Returns no proxy for any destination and reports every host as bypassed, so requests connect
    /// directly. One shared instance is used.
    /// </summary>
    private class HttpNoProxy : IWebProxy
    {
        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination)
        {
            return null;
        }

        public bool IsBypassed(Uri host) => true;
    }

    private static readonly HttpNoProxy NoProxy = new();

    /// <summary>
    /// Options other than the three listed leave the request unchanged. Errors are logged, and the
    /// request keeps whatever proxy it already had.
    /// </summary>
    public static void ApplyProxy(WebRequest request)
    {
        if (request == null)
            return;

        try
        {
            switch (OptionManager.Options.DefaultProxy.ProxySettingType)
            {
                case ProxySettingType.SystemSetting:
                    request.Proxy = GetDefaultWebProxy();
                    request.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.NoProxy:
                    request.Proxy = NoProxy;
                    request.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.Custom:
                    request.Proxy = GetCustomWebProxy();
                    break;
            }
        }
        catch (Exception ex)
        {
            LogManager.LogDebug(ex, false, true);
        }
    }

    /// <summary>
    /// proxySettings lets callers use settings other than the stored defaults. Only the Custom case
    /// passes them on; the SystemSetting and NoProxy cases do not depend on them.
    /// </summary>
    public static void ApplyProxy(HttpClientHandler client, Business.ProxySettings proxySettings=null)
    {
        if (client == null)
            return;

        try
        {
            proxySettings ??= OptionManager.Options.DefaultProxy;

            switch (proxySettings.ProxySettingType)
            {
                case ProxySettingType.SystemSetting:
                    client.Proxy = GetDefaultWebProxy();
                    client.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.NoProxy:
                    client.Proxy = NoProxy;
                    client.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.Custom:
                    client.Proxy = GetCustomWebProxy(proxySettings);
                    break;
            }
        }
        catch (Exception ex)
        {
            LogManager.LogDebug(ex, false, true);
        }
    }

    /// <summary>
    /// Unlike the other apply methods, this one has no try/catch, so exceptions reach the caller.
    /// It sets the defaults for both WebRequest and HttpClient.
    /// </summary>
    public static void ApplyProxyGlobaly()
    {
        switch (OptionManager.Options.DefaultProxy.ProxySettingType)
        {
            case ProxySettingType.SystemSetting:
                var systemProxy = GetDefaultWebProxy();
                WebRequest.DefaultWebProxy = systemProxy;
                HttpClient.DefaultProxy = systemProxy;
                break;
            case ProxySettingType.NoProxy:
                HttpClient.DefaultProxy = NoProxy;
                WebRequest.DefaultWebProxy = NoProxy;
                break;
            case ProxySettingType.Custom:
                var customProxy = GetCustomWebProxy();
                WebRequest.DefaultWebProxy = customProxy;
                HttpClient.DefaultProxy = customProxy;
                break;
        }
    }

    /// <summary>
    /// Always returns a handler. If building the proxy throws, the handler keeps its own default
    /// proxy settings.
    /// </summary>
    public static HttpClientHandler CreateProxyHttpClientHandler()
    {
        HttpClientHandler httpClientHandler = new HttpClientHandler();

        try
        {
            switch (OptionManager.Options.DefaultProxy.ProxySettingType)
            {
                case ProxySettingType.SystemSetting:
                    httpClientHandler.Proxy = GetDefaultWebProxy();
                    httpClientHandler.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.NoProxy:
                    httpClientHandler.Proxy = NoProxy;
                    httpClientHandler.UseDefaultCredentials = true;
                    break;
                case ProxySettingType.Custom:
                    httpClientHandler.Proxy = GetCustomWebProxy();
                    break;
            }
        }
        catch (Exception ex)
        {
            LogManager.LogDebug(ex, false, true);
        }
        return httpClientHandler;
    }

    public static IWebProxy GetCustomWebProxy(Business.ProxySettings proxySettings=null)
    {
        proxySettings ??= OptionManager.Options.DefaultProxy;

        // Settings whose type is NoProxy still yield the shared no-proxy instance when passed here
        // directly.
        if (proxySettings.ProxySettingType == ProxySettingType.NoProxy)
            return NoProxy;

        string proxyAddress = BusinessHelper.AddPortToHost(proxySettings.Address, proxySettings.Port);

        IWebProxy res;
        if (string.IsNullOrEmpty(proxySettings.BypassList))
            res = new WebProxy(proxyAddress, proxySettings.BypassOnLocal);
        else
        {
            // Custom bypass entries are separated by ';', unlike the ',' used for environment and
            // GNOME lists. Wildcard entries such as "*.example.com" are turned into regexes; the
            // others are regexes already.
            string[] bypass = proxySettings.BypassList.Split(';');
            // Only entries containing '*' are converted and trimmed. Other entries, including
            // empty ones from doubled or trailing ';', are passed to WebProxy unchanged.
            res = new WebProxy(proxyAddress, proxySettings.BypassOnLocal, bypass.Select(entry => entry.Contains('*') ? ConvertBypassListToRegex([entry])[0] : entry).ToArray());
        }

        res.Credentials = GetProxyNetworkCredential(proxySettings);

        return res;
    }

    public static IWebProxy GetDefaultWebProxy()
    {
        // A proxy built from the environment or GNOME settings when available, otherwise
        // HttpClient.DefaultProxy.
        return GetSystemProxy();
    }

    public static IWebProxy GetSystemProxy()
    {
        if (!HttpSystemProxy.TryCreate(out IWebProxy proxy))
            return HttpClient.DefaultProxy;

        return proxy;
    }

    public static IWebProxy GetWebProxy()
    {
        switch (OptionManager.Options.DefaultProxy.ProxySettingType)
        {
            case ProxySettingType.SystemSetting:
                return GetDefaultWebProxy();
            case ProxySettingType.Custom:
                return GetCustomWebProxy();
            case ProxySettingType.NoProxy:
                return NoProxy;
        }

        // Reached only for a setting type not listed above.
        return null;
    }

    /// <summary>
    /// Example: " *.example.com " is trimmed and escaped to "\*\.example\.com". The escaped "\*"
    /// then becomes ".*", giving "^.*\.example\.com$". The anchors make the whole host match.
    /// </summary>
    public static string[] ConvertBypassListToRegex(string[] bypassList)
    {
        var output = new string[bypassList.Length];
        for (var i = 0; i < bypassList.Length; i++)
            output[i] = "^" + Regex.Escape(bypassList[i].Trim()).Replace("\\*", ".*") + "$";

        return output;
    }

    private static NetworkCredential GetProxyNetworkCredential(Business.ProxySettings proxySettings = null)
    {
        proxySettings ??= OptionManager.Options.DefaultProxy;

        NetworkCredential res;
        // UseSpecificCredential forces the stored credentials, whatever the credential type.
        // Current returns null, so the proxy gets no credentials. Any other type uses the
        // process's default network credentials.
        if (proxySettings.UseSpecificCredential || proxySettings.ProxyCredentialSettingType == ProxyCredentialSettingType.UserDefined)
            res = new NetworkCredential()
            {
                Domain = proxySettings.Domain,
                UserName = proxySettings.UserName,
                Password = proxySettings.Password,
            };
        else if (proxySettings.ProxyCredentialSettingType == ProxyCredentialSettingType.Current)
            return null;
        else
            res = CredentialCache.DefaultNetworkCredentials;

        return res;
    }
}
