using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.RemoteDesktopManager.Tests
{
    /// <summary>
    /// The proxy from the options, the environment and GNOME. The process-wide defaults and the
    /// variables a test sets are put back after it.
    /// </summary>
    public class ProxyTests : IDisposable
    {
        private static readonly string[] Variables = { "http_proxy", "HTTP_PROXY", "https_proxy", "HTTPS_PROXY", "all_proxy", "ALL_PROXY", "no_proxy", "NO_PROXY", "XDG_CURRENT_DESKTOP", "XDG_SESSION_DESKTOP", "DESKTOP_SESSION" };

        private static readonly Uri Site = new Uri("http://site.example/page");

        private readonly string[] savedVariables = Variables.Select(Environment.GetEnvironmentVariable).ToArray();

        private readonly IWebProxy savedHttpClientProxy = HttpClient.DefaultProxy;

#pragma warning disable SYSLIB0014
        private readonly IWebProxy savedWebRequestProxy = WebRequest.DefaultWebProxy;
#pragma warning restore SYSLIB0014

        public ProxyTests()
        {
            foreach (var variable in Variables)
            {
                Environment.SetEnvironmentVariable(variable, null);
            }

            TestEnvironment.ResetOptionFolder();
            OptionManager.LoadOptions();
        }

        public void Dispose()
        {
            for (var i = 0; i < Variables.Length; i++)
            {
                Environment.SetEnvironmentVariable(Variables[i], savedVariables[i]);
            }

            OptionManager.Options.DefaultProxy = new ProxySettings();
            HttpClient.DefaultProxy = savedHttpClientProxy;
#pragma warning disable SYSLIB0014
            WebRequest.DefaultWebProxy = savedWebRequestProxy;
#pragma warning restore SYSLIB0014
        }

        [Fact]
        public void CustomProxyOfTheOptionFileIsAppliedAndGetsTheRequestsWithItsCredentials()
        {
            using var proxy = new RecordingProxy();
            OptionManager.Options.DefaultProxy = new ProxySettings
            {
                ProxySettingType = ProxySettingType.Custom,
                Address = "127.0.0.1",
                Port = proxy.Port,
                BypassList = "skip.example;other.example",
                ProxyCredentialSettingType = ProxyCredentialSettingType.UserDefined,
                UserName = "bob",
                Password = "s3cret"
            };
            OptionManager.SaveOptions(true);
            OptionManager.LoadOptions();

#pragma warning disable SYSLIB0014
            foreach (var defaultProxy in new[] { HttpClient.DefaultProxy, WebRequest.DefaultWebProxy })
#pragma warning restore SYSLIB0014
            {
                Assert.Equal(new Uri($"http://127.0.0.1:{proxy.Port}/"), defaultProxy.GetProxy(Site));
                Assert.True(defaultProxy.IsBypassed(new Uri("http://other.example/")));
            }

            proxy.Fetch(Site);
            Assert.Equal("GET http://site.example/page HTTP/1.1", proxy.RequestLine);
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("bob:s3cret")), proxy.Authorization);

            OptionManager.Options.DefaultProxy.ProxySettingType = ProxySettingType.NoProxy;
            ProxyManager.ApplyProxyGlobaly();
            Assert.True(HttpClient.DefaultProxy.IsBypassed(Site));
        }

        [Fact]
        public void SystemSettingUsesTheEnvironmentProxiesAndTheirCredentials()
        {
            using var proxy = new RecordingProxy();
            Environment.SetEnvironmentVariable("http_proxy", $"http://alice:pw1@127.0.0.1:{proxy.Port}");
            Environment.SetEnvironmentVariable("https_proxy", "carol:pw2@secure.example:3129");
            Environment.SetEnvironmentVariable("no_proxy", "skip.example");
            OptionManager.LoadOptions();

            var https = HttpClient.DefaultProxy.GetProxy(new Uri("https://site.example/"));
            Assert.Equal("secure.example:3129", $"{https.Host}:{https.Port}");
            Assert.Equal("carol:pw2", Credential(HttpClient.DefaultProxy, https));
            Assert.True(HttpClient.DefaultProxy.IsBypassed(new Uri("https://skip.example/")));

            proxy.Fetch(Site);
            Assert.Equal("GET http://site.example/page HTTP/1.1", proxy.RequestLine);
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("alice:pw1")), proxy.Authorization);
        }

        [Theory]
        [InlineData("proxy.example:3128", "proxy.example:3128", null)]
        [InlineData("http://proxy.example", "proxy.example:80", null)]
        [InlineData("HTTP://proxy.example:3128/", "proxy.example:3128", null)]
        [InlineData("proxy.example:", null, null)]
        [InlineData("[::1]", "[::1]:80", null)]
        [InlineData("[::1]:3128", "[::1]:3128", null)]
        [InlineData("user@proxy.example:8080", "proxy.example:8080", "user:")]
        [InlineData("user:p@ss@proxy.example:8080", "proxy.example:8080", "user:p@ss")]
        [InlineData("http://user:p%3As@proxy.example:8080", "proxy.example:8080", "user:p:s")]
        public void EnvironmentProxyAddressIsRead(string variable, string address, string credential)
        {
            Environment.SetEnvironmentVariable("http_proxy", variable);

            var proxy = ProxyManager.GetSystemProxy();
            var uri = proxy.GetProxy(Site);

            Assert.Equal(address, uri == null ? null : $"{uri.Host}:{uri.Port}");
            Assert.Equal(credential, uri == null ? null : Credential(proxy, uri));
        }

        [Theory]
        [InlineData(false, ".example.com", "example.com", true)]
        [InlineData(false, ".example.com", "www.EXAMPLE.com", true)]
        [InlineData(false, ".example.com", "badexample.com", false)]
        [InlineData(false, "example.com", "www.example.com", false)]
        [InlineData(false, "a.example, b.example", "b.example", true)]
        [InlineData(true, "skip.example;other.example", "other.example", true)]
        [InlineData(true, "skip.example;other.example", "site.example", false)]
        [InlineData(true, "skip.example;*.example.com", "www.example.com", true)]
        public void BypassListIsHonoured(bool custom, string bypassList, string host, bool bypassed)
        {
            IWebProxy proxy;
            if (custom)
            {
                proxy = ProxyManager.GetCustomWebProxy(new ProxySettings { ProxySettingType = ProxySettingType.Custom, Address = "proxy.example", Port = 3128, BypassList = bypassList });
            }
            else
            {
                Environment.SetEnvironmentVariable("http_proxy", "proxy.example:3128");
                Environment.SetEnvironmentVariable("no_proxy", bypassList);
                proxy = ProxyManager.GetSystemProxy();
            }

            Assert.Equal(bypassed, proxy.IsBypassed(new Uri($"http://{host}/")));
        }

        [Fact]
        public void GnomeManualProxyIsUsedAndFollowsTheSetting()
        {
            Environment.SetEnvironmentVariable("XDG_CURRENT_DESKTOP", "ubuntu:GNOME");
            var settings = new GLib.Settings("org.gnome.system.proxy");
            var http = settings.GetChild("http");
            try
            {
                settings.SetStrv("ignore-hosts", new[] { "skip.example" });
                http.SetString("host", "gnome-proxy.example");
                http.SetInt("port", 3128);
                settings.SetString("mode", "manual");

                var proxy = ProxyManager.GetSystemProxy();
                Assert.Equal(new Uri("http://gnome-proxy.example:3128/"), proxy.GetProxy(Site));
                Assert.True(proxy.IsBypassed(new Uri("http://skip.example/")));

                http.SetInt("port", 8080);
                while (GLib.MainContext.Iteration(false))
                {
                }

                Assert.Equal(new Uri("http://gnome-proxy.example:8080/"), proxy.GetProxy(Site));

                settings.SetString("mode", "none");
                Assert.True(proxy.IsBypassed(Site));
            }
            finally
            {
                settings.Reset("mode");
                settings.Reset("ignore-hosts");
                http.Reset("host");
                http.Reset("port");
            }
        }

        private static string Credential(IWebProxy proxy, Uri proxyUri)
        {
            var credential = proxy.Credentials?.GetCredential(proxyUri, "Basic");
            if (credential == null)
                return null;

            return (string.IsNullOrEmpty(credential.Domain) ? string.Empty : credential.Domain + @"\") + credential.UserName + ":" + credential.Password;
        }

        /// <summary>
        /// A proxy on 127.0.0.1 that asks for Basic credentials and records the request that
        /// brings them.
        /// </summary>
        private sealed class RecordingProxy : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

            public RecordingProxy()
            {
                listener.Start();
                Task.Run(Serve);
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public string RequestLine { get; private set; }

            public string Authorization { get; private set; }

            /// <summary>
            /// Requests the address through a handler made by ProxyManager, as callers do.
            /// </summary>
            public void Fetch(Uri address)
            {
                using var client = new HttpClient(ProxyManager.CreateProxyHttpClientHandler());
                client.GetAsync(address).GetAwaiter().GetResult();
            }

            public void Dispose()
            {
                listener.Stop();
            }

            private async Task Serve()
            {
                while (true)
                {
                    using var client = await listener.AcceptTcpClientAsync();
                    var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                    var requestLine = await reader.ReadLineAsync();
                    string authorization = null;
                    for (var line = await reader.ReadLineAsync(); !string.IsNullOrEmpty(line); line = await reader.ReadLineAsync())
                    {
                        if (line.StartsWith("Proxy-Authorization:", StringComparison.OrdinalIgnoreCase))
                            authorization = line["Proxy-Authorization:".Length..].Trim();
                    }

                    RequestLine = requestLine;
                    Authorization = authorization;
                    var status = authorization == null ? "407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"" : "200 OK";
                    await client.GetStream().WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                }
            }
        }
    }
}
