/*
 * Collects helpers for web entries. They normalize URLs, pick the extension and private-session
 * modes from entry settings or from data source and global options, and choose the proxy for an
 * embedded web view. They also build the JavaScript that the view runs to fill and submit login
 * forms. Autofill works in two steps: PrepareAutoFillScript turns the embedded AutoLogin template
 * into a page script, and FillAutoLogin later calls RunAutoFill, optionally after a timer delay,
 * to invoke window.top.autoFill.run in the page. The remaining members do HTTP work through the
 * configured proxy: HEAD size checks, If-Modified-Since downloads, whole-body reads and UTF-8 PUT
 * uploads. A lazily created shared HttpClient is the only mutable static field.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows.Forms;
using System.Text;
using System.Web;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using HtmlAgilityPack;
using Timer = System.Timers.Timer;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class WebBrowserManager
    {
        #region HttpClient

        /// <summary>
        /// Backing field for HttpClient; it stays null until the property is first read.
        /// </summary>
        private static HttpClient httpClient;
        public static HttpClient HttpClient
        {
            get
            {
                // Created on first access and reused afterwards, so every caller of the property
                // shares one client and its proxy handler.
                return httpClient ??= CreateHttpClient();
            }
        }

        public static HttpClient CreateHttpClient()
        {
            // Each call builds a new proxy handler through ProxyManager; passing true makes the
            // client dispose that handler when the client itself is disposed.
            return new HttpClient(ProxyManager.CreateProxyHttpClientHandler(), true);
        }
        #endregion

        // RDM-14277, RDM-12942 - Use this function when possible when using an 
        // IWebConnection.Url path to ensure we have a valid url.
        public static string ExtractUrl(string url)
        {
            // Null or empty input is returned unchanged, so a null URL comes back as null.
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            // Extension mode: remove the first character (+ or -) if it is the same.
            if (url.StartsWith('+') || url.StartsWith('-'))
            {
                url = url.Substring(1);
            }

            if (!url.Contains(';'))
            {
                return url;
            }

            return url.Split(';').FirstOrDefault();
        }

        /// <summary>
        /// Resolves the One-Time Password source for a web entry from the private vault. It first
        /// searches SSH key entries by the entry's search string; if that finds nothing, the user
        /// may pick one. It returns null when the user answers no to the prompt.
        /// </summary>
        public static Connection FindOTPPrivateVaultSearch(ConnectionEngine engine, IWebConnection webConnection)
        {
            Connection privateVaultConnectionOtp = null;
            string searchString = webConnection.OTPPrivateVaultSearchString;

            // The search is limited to SSHKey entries; a null result and an empty Guid both count
            // as not found below.
            var guidStr = PrivateConnectionManager.FindConnectionIDByName(engine, new() { SearchString = searchString, ConnectionTypes = new ConnectionType[] { ConnectionType.SSHKey } })
                ?.GetConnectionID();

            if (string.IsNullOrWhiteSpace(guidStr) || guidStr == Guid.Empty.ToString())
            {
                //RDM-14054 If we did not find the correct connection id show a select entry prompt
                if (UIService.ShowYesNoQuestionMessage(string.Format(MsgResources.UnableToFindThePrivateVaultCredentialXDoYouWantToSelectAnotherCredential, searchString)) == DialogResult.Yes)
                {
                    // The list offered for selection comes from the passed engine, limited to SSH
                    // key entries whose credentials use the CustomOnePassword resolver type.
                    Connection[] privateVaultConnections = engine.Connections.Where(x =>
                            x.ConnectionType == ConnectionType.SSHKey &&
                            x.Credentials.CredentialType == CredentialResolverConnectionType.CustomOnePassword)
                        .ToArray();

                    privateVaultConnectionOtp = UIService.ShowSelectEntry(engine, privateVaultConnections);
                }
            }
            else
            {
                // A found id is resolved in the private vault engine, not in the engine passed in.
                privateVaultConnectionOtp = EngineCurrencyManager.PrivateVaultEngine.FindConnection(guidStr);
            }

            return privateVaultConnectionOtp;
        }

        /// <summary>
        /// Uses the data source setting when the data source supports security, otherwise the
        /// global option.
        /// </summary>
        public static WebBrowserExtensionMode GetDefaultWebBrowserExtensionMode(ConnectionEngine engine)
        {
            EngineCurrencyManager.AssertNotNull(ref engine);
            WebBrowserExtensionMode dataSourceExtensionMode = engine.DataSource.Security.IsSupported ?
                engine.DataSourceSettings.WebBrowserExtensionMode :
                OptionManager.Options.WebBrowserExtensionMode;
            // Default is never returned as such: it resolves to Disabled, so callers only see
            // concrete modes.
            return dataSourceExtensionMode == WebBrowserExtensionMode.Default ? WebBrowserExtensionMode.Disabled : dataSourceExtensionMode;
        }

        /// <summary>
        /// Precedence runs from the entry's PrivateSession flag, to an explicit Private or Public
        /// mode on the entry, to the global option; a null entry counts as public.
        /// </summary>
        public static bool GetPrivateSessionMode(IWebConnection webConnection)
        {
            if (webConnection == null)
            {
                return false;
            }

            if (webConnection.PrivateSession)
            {
                return true;
            }

            switch (webConnection.PrivateSessionMode)
            {
                case WebPrivateSessionMode.Private:
                    return true;

                case WebPrivateSessionMode.Public:
                    return false;
            }

            // Reached for any other entry mode; the global options Private and AllPrivate both
            // give a private session.
            return OptionManager.Options.WebPrivateSessionMode == WebPrivateSessionMode.Private
                || OptionManager.Options.WebPrivateSessionMode == WebPrivateSessionMode.AllPrivate;
        }

        public static void OpenExternal(string url)
        {
            try
            {
                // Hands the URL to xdg-open; ArgumentList passes it as a single argument, so
                // spaces or quotes in the URL do not split it.
                var startInfo = new ProcessStartInfo("xdg-open");
                startInfo.ArgumentList.Add(url);
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                // Failures, such as xdg-open not being found, are logged and swallowed, and the
                // caller gets no signal.
                LogManager.LogDebugErrorWithoutErrorHandling(ex);
            }
        }

        /// <summary>
        /// Asks the user for the values of custom autofill items flagged Prompt, then copies the
        /// answers back onto the entry's items, matched by Name.
        /// </summary>
        public static void ResolveCustomAutoFillSettings(ConnectionEngine engine, Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            var items = new List<WebCustomAutoFillHtmlItem>();
            var promptItems = new List<WebCustomAutoFillHtmlItem>();

            // items keeps every item in its original order, while promptItems holds only those the
            // user is asked about.
            foreach (var item in connection.Web.CustomAutoFillHtmlItems)
            {
                items.Add(item);
                if (item.Prompt)
                {
                    promptItems.Add(item);
                }
            }

            // Without any Prompt item, no dialog is shown and the entry is left as it is.
            if (promptItems.Count > 0)
            {
                var result = UIService.ShowWebCustomAutoFillPrompt(engine, promptItems.ToArray());

                // A null result leaves the entry's items unchanged.
                if (result == null)
                {
                    return;
                }

                foreach (var item in items)
                {
                    // Matching takes the first answer with the same Name, so items that share a
                    // name all receive the same value; items without an answer keep their values.
                    var promptItem = result.FirstOrDefault(i => i.Name == item.Name);
                    if (promptItem != null)
                    {
                        item.Value = promptItem.Value;
                        item.SecureValue = promptItem.SecureValue;
                    }
                }

                connection.Web.CustomAutoFillHtmlItems = items.ToArray();
            }
        }

        #region Scripts JS

        /// <summary>
        /// Each property read calls ManifestManager.GetText with one of the embedded resource names
        /// held in the constants further down.
        /// </summary>
        public static string CustomFieldFunctionScript => ManifestManager.GetText(CustomFieldFunction);
        public static string FieldFinderScript => ManifestManager.GetText(FRAME_REGISTER_SCRIPT);
        public static string MainAutoLoginScript => ManifestManager.GetText(MAIN_AUTO_LOGIN_SCRIPT);

        #endregion

        #region Private methods

        /// <summary>
        /// Unlike CreateHttpClient, this builds a plain handler, applies the given proxy settings
        /// to it and, by default, sends the current user's default network credentials.
        /// </summary>
        public static HttpClient CreateWebClient(bool useDefaultCredentials = true, ProxySettings proxySettings = null)
        {
            var handler = new HttpClientHandler();
            ProxyManager.ApplyProxy(handler, proxySettings);

            if (useDefaultCredentials)
            {
                handler.Credentials = CredentialCache.DefaultCredentials;
            }

            return new HttpClient(handler);
        }

        public static bool EnsureWellFormattedUrl(string url, out string formattedUrl)
        {
            formattedUrl = null;

            try
            {
                // RDM-11919 - RDM opens new tab when t.co link is clicked : Test http
                Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);

                if (!uri.IsAbsoluteUri)
                {
                    // Relative input is treated as host plus path and given the https scheme.
                    uri = new Uri(Uri.UriSchemeHttps + Uri.SchemeDelimiter + uri);
                }

                if (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp)
                {
                    return false;
                }

                formattedUrl = uri.AbsoluteUri;

                return true;
            }
            catch
            {
                // Any parse failure, including null input, reports false and leaves formattedUrl
                // null.
                return false;
            }
        }

        private const string FRAME_REGISTER_SCRIPT = "Daldevel.RemoteDesktopManager.Resources.JS.FrameRegister.js";
        private const string CustomFieldFunction = "Daldevel.RemoteDesktopManager.Resources.JS.CustomFieldFunction.js";
        private const string MAIN_AUTO_LOGIN_SCRIPT = "Daldevel.RemoteDesktopManager.Resources.JS.AutoLogin.js";
        /// <summary>
        /// With a delay enabled, RunAutoFill runs once on a timer thread after AutoFillDelay
        /// milliseconds; otherwise it runs at once on the calling thread.
        /// </summary>
        public static void FillAutoLogin(ConnectionEngine engine, IWebView webBrowser, IWebConnection webConnection, Connection connection, bool alreadySubmited)
        {
            if (webConnection.EnableAutoFillDelay)
            {
                var autoFillTimer = new Timer();
                autoFillTimer.Interval = webConnection.AutoFillDelay;

                autoFillTimer.Elapsed += (sender, e) =>
                {
                    // System.Timers.Timer repeats by default, so it is stopped and disposed before
                    // filling, which makes it fire a single time.
                    autoFillTimer.Stop();
                    autoFillTimer.Dispose();
                    RunAutoFill(engine, webBrowser, webConnection, connection, alreadySubmited);
                };

                autoFillTimer.Start();
            }
            else
            {
                RunAutoFill(engine, webBrowser, webConnection, connection, alreadySubmited);
            }
        }
        /// <summary>
        /// Builds the page autofill script from the AutoLogin template. Each placeholder sits in
        /// the template as a quoted JavaScript string. It is replaced by a quoted, escaped literal
        /// or by the bare keyword null, so the script can test a missing field against null.
        /// </summary>
        public static string PrepareAutoFillScript(ConnectionEngine engine, IWebConnection webConnection, Connection connection)
        {
            var usernameField = webConnection.UserNameControlId;
            var passwordField = webConnection.PasswordControlId;
            var domainField = webConnection.DomainControlId;
            var otpField = webConnection.OTPControlId;
            var submitField = webConnection.SubmitControlId;
            var formId = webConnection.FormId;

            bool hasUsername = !string.IsNullOrEmpty(usernameField);
            bool hasPassword = !string.IsNullOrEmpty(passwordField);
            bool hasDomain = !string.IsNullOrEmpty(domainField);
            bool hasOtp = !string.IsNullOrEmpty(otpField);
            bool hasSubmit = !string.IsNullOrEmpty(submitField);
            bool hasFormId = !string.IsNullOrEmpty(formId);

            // For example, a UserNameControlId of login"id becomes "login\"id" with its own
            // surrounding quotes, and an empty PasswordControlId turns "{{passwordField}}" into
            // null.
            string script = MainAutoLoginScript.Replace("\"{{usernameField}}\"", hasUsername ? HttpUtility.JavaScriptStringEncode(usernameField, true) : "null")
                .Replace("\"{{passwordField}}\"", hasPassword ? HttpUtility.JavaScriptStringEncode(passwordField, true) : "null")
                .Replace("\"{{domainField}}\"", hasDomain ? HttpUtility.JavaScriptStringEncode(domainField, true) : "null")
                .Replace("\"{{otpField}}\"", hasOtp ? HttpUtility.JavaScriptStringEncode(otpField, true) : "null")
                .Replace("\"{{submitField}}\"", hasSubmit ? HttpUtility.JavaScriptStringEncode(submitField, true) : "null")
                .Replace("\"{{formId}}\"", hasFormId ? HttpUtility.JavaScriptStringEncode(formId, true) : "null");

            // Each custom item at index i gets its own snippets whose names carry i; the five
            // arrays are then joined into the template's comment markers.
            if (webConnection.CustomAutoFillHtmlItems != null)
            {
                string[] findCustomFields = new string[webConnection.CustomAutoFillHtmlItems.Length];
                string[] windowCustomFields = new string[webConnection.CustomAutoFillHtmlItems.Length];
                string[] windowSetCustomFields = new string[webConnection.CustomAutoFillHtmlItems.Length];
                string[] customFieldFunctions = new string[webConnection.CustomAutoFillHtmlItems.Length];
                string[] fillCustomFields = new string[webConnection.CustomAutoFillHtmlItems.Length];
                for (var i = 0; i < webConnection.CustomAutoFillHtmlItems.Length; i++)
                {
                    var item = webConnection.CustomAutoFillHtmlItems[i];

                    // Items without an HtmlControlID leave null slots, which string.Join writes as
                    // empty lines, so indices stay aligned with the item array.
                    if (!string.IsNullOrEmpty(item.HtmlControlID))
                    {
                        findCustomFields[i] = $"window.top.autoFill.fields.customField{i} = findElement(parent, {HttpUtility.JavaScriptStringEncode(item.HtmlControlID, true)})";
                        windowCustomFields[i] = $"customField{i} : null,";
                        windowSetCustomFields[i] = $"setCustomField{i} : setCustomField{i},";

                        var customFunctionVarName = $"CUSTOM_FIELD_{i}";
                        // Gives each field its own copy of the shared function; for i = 2 it uses
                        // setCustomField2, customField2 and CUSTOM_FIELD_2. Replace is ordinal and
                        // case-sensitive, so setCustomField2 is not changed again by the
                        // customField step.
                        customFieldFunctions[i] = CustomFieldFunctionScript
                            .Replace("setCustomField", $"setCustomField{i}")
                            .Replace("customField", $"customField{i}")
                            .Replace("CUSTOM_FIELD", customFunctionVarName);

                        // When the field exists on the page, the script posts
                        // CUSTOM_FIELD_i_FOUND, for example CUSTOM_FIELD_0_FOUND, to the view
                        // manager.
                        fillCustomFields[i] = $@"
                if (window.top.autoFill.fields.customField{i} != null) {{
                    window.top.autoFill.viewManager.postMessage(""{customFunctionVarName}_FOUND"");
                }}";
                    }
                }

                script = script.Replace("//{{findCustomFields}}", string.Join("\n", findCustomFields));
                script = script.Replace("//{{windowCustomFields}}", string.Join("\n", windowCustomFields));
                script = script.Replace("//{{customFieldFunctions}}", string.Join("\n", customFieldFunctions));
                script = script.Replace("//{{fillCustomFields}}", string.Join("\n", fillCustomFields));
                script = script.Replace("//{{windowSetCustomFields}}", string.Join("\n", windowSetCustomFields));
            }

            // bool.ToString gives True or False; it is lowered here to a JavaScript boolean
            // literal that replaces the quoted placeholder.
            script = script.Replace("\"{{checkPasswordInput}}\"", webConnection.OnlySendPasswordInPasswordField.ToString().ToLower());

            return script;
        }

        /// <summary>
        /// Returns the entry's custom script with its variables substituted, or an empty string
        /// when there is no entry.
        /// </summary>
        public static string PrepareCustomJavascript(ConnectionEngine engine, Connection connection, IWebConnection webConnection)
        {
            if (webConnection == null)
            {
                return string.Empty;
            }

            var originalScript = string.Empty;

            switch (webConnection.CustomJavaScriptType)
            {
                case WebBrowserCustomScriptType.Script:
                case WebBrowserCustomScriptType.ScriptInFile:
                    // Inline and file-based types both read the script text from CustomJavaScript.
                    originalScript = webConnection.CustomJavaScript;
                    break;

                case WebBrowserCustomScriptType.ScriptLink:
                    string linkId = webConnection.CustomJavaScriptLinkID;

                    if (!string.IsNullOrEmpty(linkId))
                    {
                        // The linked entry is looked up in the data source, then in the global
                        // engine, then in the private vault, and the first hit wins.
                        var foundConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(linkId) ??
                                              EngineCurrencyManager.GlobalEngine.FindConnection(linkId) ??
                                              EngineCurrencyManager.PrivateVaultEngine.FindConnection(linkId);

                        // Only an embedded script on the linked entry is used; in every other case
                        // the script stays empty.
                        if (foundConnection != null &&
                            foundConnection.Script.IsEmbeddedScript)
                        {
                            originalScript = foundConnection.Script.EmbeddedScript;
                        }
                    }

                    break;
            }


            // Variable replacement runs on every path, including an empty script.
            return VariableManager.ReplaceVariables(engine, originalScript, connection);
        }

        /// <summary>
        /// Chooses the web view proxy. An entry using a Jetsocat VPN goes through a SOCKS5 proxy on
        /// the first Jetsocat listener; an entry without a VPN uses the default proxy option.
        /// </summary>
        public static void SetProxy(IWebView webView, Connection connection)
        {
            if (connection.HasVPN && connection.UseVPN)
            {
                if (connection.VPN.Application == VPNApplication.Jetsocat && connection.TempConnectionData.Jetsocat != null)
                {
                    // With no listener no proxy is set and the view keeps its current one. The
                    // same happens for a VPN of another application or one without Jetsocat data.
                    if (connection.TempConnectionData.Jetsocat.Listeners.Length == 0)
                    {
                        return;
                    }

                    // Only the first listener is used; BuildHost formats its bind address and port
                    // for the socks5 URL.
                    var hostPort = ConnectionBusinessHelper.BuildHost(connection.TempConnectionData.Jetsocat.Listeners[0].BindAddrHost, connection.TempConnectionData.Jetsocat.Listeners[0].BindAddrPort);

                    webView.SetProxy("socks5://" + hostPort);
                }
            }
            else
            {
                webView.SetProxy(OptionManager.Options.DefaultProxy);
            }
        }

        /// <summary>
        /// Runs a script that clicks a control or submits a form. The C# result is true whenever a
        /// view exists, because the script's own true or false is not read back.
        /// </summary>
        private static bool ClickElement(IWebView webView, string controlId, string formId)
        {
            if (webView == null)
            {
                return false;
            }

            if (controlId == null)
            {
                controlId = string.Empty;
            }

            // Encoded without surrounding quotes because the template places these values inside
            // single-quoted JavaScript strings. The upper-cased copy is used only for the [SUBMIT]
            // check, so the keyword matches in any letter case.
            string controlIdUpper = HttpUtility.JavaScriptStringEncode(controlId.ToUpper());
            string controlIdEncoded = HttpUtility.JavaScriptStringEncode(controlId);
            string formIdEncoded = HttpUtility.JavaScriptStringEncode(formId);

            // First, [SUBMIT] clicks the first input of type submit, or else submits the form of
            // the first submit button. Next, a non-empty formId submits that form by id or by
            // first name and ignores controlId. Otherwise controlId is tried as an id, then as a
            // name, then as the value of any element. Doubled braces are literal braces in the
            // interpolated string.
            var script =
$@"(function(){{
                if ('{controlIdUpper}' == '[SUBMIT]') {{
                    var elementsByTagName = document.getElementsByTagName(""input"");

                    for (var i = 0; i < elementsByTagName.length; i++) {{
                        var element = elementsByTagName.item(i);

                        if (element == null) {{
                            continue;
                        }}

                        if (element.getAttribute(""type"") != ""submit"") {{
                            continue;
                        }}

                        element.click();
                        return true;
                    }}

                    elementsByTagName = document.getElementsByTagName(""button"");

                    for (i = 0; i < elementsByTagName.length; i++) {{
                        var element = elementsByTagName.item(i);

                        if (element == null) {{
                            continue;
                        }}

                        if (element.getAttribute(""type"") != ""submit"") {{
                            continue;
                        }}

                        if (element.form == null) {{
                            continue;
                        }}

                        element.form.submit();
                        return true;
                    }}

                    return false;
                }}

                if ({(!string.IsNullOrEmpty(formId) ? "true" : "false")}) {{
                    if (document.getElementById('{formIdEncoded}') != null) {{
                        document.getElementById('{formIdEncoded}').submit();
                        return true;
                    }}

                    if (document.getElementsByName('{formIdEncoded}')[0] != null) {{
                        document.getElementsByName('{formIdEncoded}')[0].submit();
                        return true;
                    }}

                    return false;
                }}

                if ({(!string.IsNullOrEmpty(controlId) ? "true" : "false")}) {{
                    if(document.getElementById('{controlIdEncoded}') != null) {{
                        document.getElementById('{controlIdEncoded}').click();
                        return true;
                    }}

                    if (document.getElementsByName('{controlIdEncoded}') != null
                        && document.getElementsByName('{controlIdEncoded}').length > 0
                        && document.getElementsByName('{controlIdEncoded}')[0] != null) {{
                        document.getElementsByName('{controlIdEncoded}')[0].click();
                        return true;
                    }}

                    var elems = document.body.getElementsByTagName(""*"");

                    for (var i = 0; i < elems.length; i++) {{
                        if(elems[i].value != ""{controlIdEncoded}"") {{
                            continue;
                        }}

                        elems[i].click();
                        return true;
                    }}
                }}

                return false;
            }})();";

            webView.ExecuteJavaScript(script);
            return true;
        }

        /// <summary>
        /// Runs a script that writes a value into a page element. An empty value returns false
        /// without touching the page; otherwise the result is true whatever the script finds.
        /// </summary>
        private static bool SetElementValue(IWebView webView, string controlId, string value, string formId, bool checkPasswordInput = false)
        {
            if (webView == null || string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (controlId == null)
            {
                controlId = string.Empty;
            }

            string controlIdUpper = HttpUtility.JavaScriptStringEncode(controlId.ToUpper());
            string controlIdEncoded = HttpUtility.JavaScriptStringEncode(controlId);
            string formIdEncoded = HttpUtility.JavaScriptStringEncode(formId);
            // The value is escaped for a single-quoted JavaScript literal, so quotes and
            // backslashes in a password are written as escape sequences.
            string valueEncoded = HttpUtility.JavaScriptStringEncode(value);

            // [PASSWORD] fills the first password-type input, and [USERNAME] fills the input just
            // before it. Both scans start at index 1, so the first input on the page is never
            // taken as the password field; if nothing matches, the generic steps follow. With
            // checkPasswordInput, the target must be a password input, found by id, by name, or by
            // class for its type only; otherwise nothing is written. Then formId selects
            // document.forms[formId][controlId]; without it, the element is found by id, by first
            // name, or as the first element whose value equals controlId.
            var script =
$@"(function(){{
                if (""{controlIdUpper}"" == ""[PASSWORD]"") {{
                    var elementsByTagName = document.getElementsByTagName(""input"");

                    if (elementsByTagName != null) {{
                        for (var i = 1; i < elementsByTagName.length; i++) {{
                            var element = elementsByTagName[i];

                            var elementType = element.getAttribute(""type"");

                            if (elementType == null) {{
                                elementType = """";
                            }}

                            if (elementType.toLowerCase() == ""password"") {{
                                element.value = '{valueEncoded}';
                                return true;
                            }}
                        }}
                    }}
                }}

                if (""{controlIdUpper}"" == ""[USERNAME]"") {{
                    var elementsByTagName = document.getElementsByTagName(""input"");

                    if (elementsByTagName != null) {{
                        for (var i = 1; i < elementsByTagName.length; i++) {{
                            var element = elementsByTagName[i];

                            var elementType = element.getAttribute(""type"");

                            if (elementType == null) {{
                                elementType = """";
                            }}

                            if (elementType.toLowerCase() == ""password"") {{
                                var usernamePosition = i - 1;
                                elementsByTagName[usernamePosition].value = '{valueEncoded}';

                                return true;
                            }}
                        }}
                    }}
                }}

                if ({(checkPasswordInput ? "true" : "false")}) {{

                    var element = document.getElementById('{controlIdEncoded}');
                    var elementType = """";

                    if (element == null) {{
                        var elementsByName = document.getElementsByName('{controlIdEncoded}')

                        if (elementsByName != null && elementsByName.length > 0) {{
                            element = elementsByName[0];
                        }} else if (document.getElementsByClassName('{controlIdEncoded}') != null
                                && document.getElementsByClassName('{controlIdEncoded}').length > 0
                                && document.getElementsByClassName('{controlIdEncoded}')[0] != null) {{
                            elementType = document.getElementsByClassName('{controlIdEncoded}')[0].getAttribute(""type"");
                        }}
                    }}

                    if (elementType == null || elementType === """") {{
                        if (element == null) {{
                            return false;
                        }}

                        elementType = element.getAttribute(""type"");
                    }}

                    if (elementType == null || elementType.toLowerCase() != ""password"") {{
                        return false;
                    }}
                }}

                if ({(!string.IsNullOrEmpty(formId) ? "true" : "false")}) {{
                    document.forms['{formIdEncoded}']['{controlIdEncoded}'].value = '{valueEncoded}';

                }} else {{
                    if (document.getElementById('{controlIdEncoded}') != null) {{
                        document.getElementById('{controlIdEncoded}').value = '{valueEncoded}';
                    }} else if (document.getElementsByName('{controlIdEncoded}')[0] != null) {{
                        document.getElementsByName('{controlIdEncoded}')[0].value = '{valueEncoded}';
                    }} else {{
                        var elems = document.body.getElementsByTagName(""*"");
                        var count = elems.length;
                        for(var i = 0; i < count; i++)
                        {{
                            if(elems[i].value == '{controlIdEncoded}')
                            {{
                                elems[i].value = '{valueEncoded}';
                                break;
                            }}
                        }}
                    }}
                }}

                return true;
            }})();";

            webView.ExecuteJavaScript(script);
            return true;
        }

        /// <summary>
        /// Asks the server for the resource size with a HEAD request. It returns 0 for an empty URL
        /// or for a missing or unparseable Content-Length, which includes sizes above int.MaxValue
        /// such as 3000000000. It returns -1 after logging any failure.
        /// </summary>
        public static int GetWebFileSize(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return 0;
            }

            try
            {
                var request = WebRequest.Create(url);
                ProxyManager.ApplyProxy(request);
                request.Method = "HEAD";

                using (WebResponse response = request.GetResponse())
                {
                    if (int.TryParse(response.Headers.Get("Content-Length"), out int contentLength))
                    {
                        return contentLength;
                    }

                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return -1;
            }
        }

        /// <summary>
        /// Downloads a resource only when it changed since lastModifiedUtc. It returns null for an
        /// empty URL or a logged non-web failure. For 304, 404 and 403 only StatusCode is set; any
        /// other status, success included, also fills LastModified and the full body.
        /// </summary>
        public static ModifiedSinceResponse ReadBytesFromWebIfModifiedSince(string url, DateTime lastModifiedUtc)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            LogManager.LogDebug("Web request: " + url);
            ModifiedSinceResponse modifiedSinceInfo = new ModifiedSinceResponse();
            // Web errors that are not HTTP status errors are rethrown inside IsResourceModified
            // and reach this method's caller.
            var resource = IsResourceModified(url, lastModifiedUtc);
            if (resource == null)
            {
                return null;
            }

            // StatusCode is copied first so that the early returns below still report it.
            modifiedSinceInfo.StatusCode = resource.StatusCode;

            if (resource.StatusCode == HttpStatusCode.NotModified
                || resource.StatusCode == HttpStatusCode.NotFound
                || resource.StatusCode == HttpStatusCode.Forbidden)
            {
                return modifiedSinceInfo;
            }

            modifiedSinceInfo.LastModified = resource.LastModified;

            using (Stream stream = resource.GetResponseStream())
            {
                using (var memoryStream = new MemoryStream())
                {
                    StreamUtils.Copy(stream, memoryStream);
                    modifiedSinceInfo.ByteArray = memoryStream.ToArray();
                }
            }

            return modifiedSinceInfo;
        }

        #region File

        /// <summary>
        /// Downloads the body as text. Errors are not caught, so failed requests and error statuses
        /// reach the caller as exceptions; StreamReader decodes as UTF-8 unless a byte order mark
        /// says otherwise.
        /// </summary>
        public static string ReadFileContentFromWeb(string filenameUrl)
        {
            if (string.IsNullOrEmpty(filenameUrl))
            {
                return null;
            }

            var reqContent = (HttpWebRequest)WebRequest.Create(new Uri(filenameUrl));
            // Turning KeepAlive off closes the connection after this single request.
            reqContent.KeepAlive = false;
            ProxyManager.ApplyProxy(reqContent);

            using (var response = (HttpWebResponse)reqContent.GetResponse())
            {
                using (Stream dataStream = response.GetResponseStream())
                {
                    if (dataStream != null)
                    {
                        using (var reader = new StreamReader(dataStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the body as a MemoryStream that the caller owns, or null for an empty URL.
        /// </summary>
        public static Stream ReadFileStreamFromWeb(string filenameUrl)
        {
            if (string.IsNullOrEmpty(filenameUrl))
            {
                return null;
            }

            var reqContent = (HttpWebRequest)WebRequest.Create(new Uri(filenameUrl));
            reqContent.KeepAlive = false;
            ProxyManager.ApplyProxy(reqContent);

            using (var response = (HttpWebResponse)reqContent.GetResponse())
            {
                using (Stream dataStream = response.GetResponseStream())
                {
                    if (dataStream != null)
                    {
                        // The body is copied into memory because the network stream is disposed
                        // with the response when the using blocks end; resetting Position lets the
                        // caller read from the start.
                        MemoryStream stream = new MemoryStream();
                        StreamUtils.Copy(dataStream, stream);
                        stream.Position = 0;
                        return stream;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uploads content as UTF-8 with PUT. ContentLength must be set before GetRequestStream and
        /// counts bytes, not characters, so "é" counts as 2.
        /// </summary>
        public static HttpWebResponse SaveFileStreamToWeb(string url, string content)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(url));
            ProxyManager.ApplyProxy(request);

            var bytes = Encoding.UTF8.GetBytes(content);

            request.Method = "PUT";
            request.ContentLength = bytes.Length;

            // RDM-11794 - Put Azure Blob Set Blob - Specify the Blob type as Block
            request.Headers.Add("x-ms-blob-type", "BlockBlob");

            using (Stream dataStream = request.GetRequestStream())
            {
                // The body is fully written and the request stream closed before GetResponse sends
                // the request and waits for the reply.
                dataStream.Write(bytes, 0, bytes.Length);
            }

            // The caller reads the response's status and headers, then disposes it.
            return (HttpWebResponse)request.GetResponse();
        }
        #endregion
        #region Private

        /// <summary>
        /// To use in while validating file date
        /// </summary>
        private static HttpWebResponse IsResourceModified(string url, DateTime dateTime)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            try
            {
                LogManager.LogDebug("Web request: " + url);
                var req = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // DateTime.MinValue stands for no date, so the request is then sent without
                // If-Modified-Since.
                if (dateTime != DateTime.MinValue)
                {
                    req.IfModifiedSince = dateTime;
                }

                ProxyManager.ApplyProxy(req);
                return (HttpWebResponse)req.GetResponse();
            }
            catch (WebException wex)
            {
                // HttpWebRequest reports 304 and HTTP error statuses as a ProtocolError
                // WebException, so returning its response lets the caller read StatusCode. Other
                // web failures, such as timeouts or name resolution, are rethrown, and the sibling
                // catch below does not catch them.
                if (wex.Status == WebExceptionStatus.ProtocolError)
                {
                    return (HttpWebResponse)wex.Response;
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Non-web failures, such as a malformed URI, are logged silently and give null.
                LogManager.LogSilentError(ex);
                return null;
            }
        }
        #endregion
        #endregion

        #region FillAutoLogin
        /// <summary>
        /// Calls window.top.autoFill.run in the page, so the script from PrepareAutoFillScript must
        /// already be loaded there. Both flags become lowercase JavaScript literals, for example
        /// window.top.autoFill.run(false, true); only a null entry returns false.
        /// </summary>
        internal static bool RunAutoFill(ConnectionEngine engine, IWebView webBrowser, IWebConnection webConnection, Connection connection, bool alreadySubmited)
        {
            if (webConnection == null)
            {
                return false;
            }

            string script = "window.top.autoFill.run(" + alreadySubmited.ToString().ToLower() + ", " + webConnection.AutoSubmit.ToString().ToLower() + ")";

            webBrowser.ExecuteJavaScript(script);
            return true;
        }
        #endregion FillAutoLogin
    }
}
