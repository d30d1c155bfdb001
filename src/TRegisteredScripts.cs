/*
 * Adds script includes, stylesheet links and startup scripts to a page at most once per request
 * for a given key. The public methods check their arguments, turn the URL into an absolute one and
 * add a v query parameter built from GetScriptVersion. Scripts then go through
 * RegisterScriptInclude and stylesheets through RegisterCssLink. Each registration path first
 * consults IsRegisteredInCurrentRequest, which records keys in page.Items, and then uses
 * ScriptManager when the page has one and Page.ClientScript otherwise. Stylesheets go into the
 * head on normal requests and are added by client-side script during asynchronous postbacks.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace AlriDor.WebControls
{
    public static class TRegisteredScripts
    {
        /// <summary>Registruje skript v hlavičce stránky nebo v ScriptManager kontextu.</summary>
        public static void AddScriptToPage(Page page, string url, string key, bool versioning = true, bool registerDuringAjaxPostBack = false)
        {
            // Blank strings are rejected like null, both with ArgumentNullException.
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentNullException("url");
            if (page == null) throw new ArgumentNullException("page");
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key");

            // Example: "~/js/a.js" becomes "/app/js/a.js" when the application runs under /app,
            // and then gains a v parameter.
            string scriptUrl = ResolveUrl(url);
            scriptUrl = AppendVersion(scriptUrl, versioning);

            // The page's type scopes the key, so the same key used from another page class
            // registers separately.
            RegisterScriptInclude(page, page.GetType(), key, scriptUrl, registerDuringAjaxPostBack);
        }

        /// <summary>Registruje skript z WebResource.axd na stránce.</summary>
        public static void AddScriptToPageResource(Page page, string resourceName, string key, bool versioning = true, bool registerDuringAjaxPostBack = false)
        {
            if (string.IsNullOrWhiteSpace(resourceName)) throw new ArgumentNullException("resourceName");
            if (page == null) throw new ArgumentNullException("page");
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key");

            // The resource is looked up against the assembly of the page's type, whereas the
            // Control overload below uses the control's type.
            string resourceUrl = page.ClientScript.GetWebResourceUrl(page.GetType(), resourceName);
            resourceUrl = AppendVersion(resourceUrl, versioning);

            RegisterScriptInclude(page, page.GetType(), key, resourceUrl, registerDuringAjaxPostBack);
        }

        /// <summary>Registruje skript z WebResource.axd na konkrétní control.</summary>
        public static void AddScriptToPageResource(Control control, string resourceName, string key, bool versioning = true, bool registerDuringAjaxPostBack = false)
        {
            if (string.IsNullOrWhiteSpace(resourceName)) throw new ArgumentNullException("resourceName");
            if (control == null) throw new ArgumentNullException("control");
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException("key");

            Page page = GetPage(control);
            string resourceUrl = page.ClientScript.GetWebResourceUrl(control.GetType(), resourceName);
            resourceUrl = AppendVersion(resourceUrl, versioning);

            RegisterScriptInclude(control, control.GetType(), key, resourceUrl, registerDuringAjaxPostBack);
        }

        /// <summary>Registruje CSS odkaz z WebResource.axd/page.</summary>
        public static void AddCssStyleToPageResource(Page page, Type type, string resourceName, bool versioning = true, bool registerDuringAjaxPostBack = true)
        {
            if (string.IsNullOrWhiteSpace(resourceName)) throw new ArgumentNullException("resourceName");
            if (page == null) throw new ArgumentNullException("page");
            if (type == null) throw new ArgumentNullException("type");

            // No version is added here; RegisterCssLink appends it.
            string styleSheet = page.ClientScript.GetWebResourceUrl(type, resourceName);
            RegisterCssLink(page, styleSheet, versioning, registerDuringAjaxPostBack);
        }

        /// <summary>Registruje CSS odkaz na stránku.</summary>
        public static void AddCssStyleToPage(Page page, string url, bool versioning = true, bool registerDuringAjaxPostBack = true)
        {
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentNullException("url");
            if (page == null) throw new ArgumentNullException("page");

            string styleSheet = ResolveUrl(url);
            RegisterCssLink(page, styleSheet, versioning, registerDuringAjaxPostBack);
        }

        private static void RegisterScriptInclude(Control control, Type type, string key, string url, bool registerDuringAjaxPostBack)
        {
            Page page = GetPage(control);

            // During an asynchronous postback the include is skipped unless the caller asked for
            // it; the script methods default to false, the stylesheet methods to true.
            if (IsAjaxPostBack(page) && !registerDuringAjaxPostBack)
            {
                return;
            }

            // Example: a type with full name X.Page1 and key grid give script:X.Page1:grid, which
            // IsRegisteredInCurrentRequest then prefixes with this class's full name.
            string registrationKey = "script:" + type.FullName + ":" + key;
            if (IsRegisteredInCurrentRequest(page, registrationKey))
            {
                return;
            }

            // A ScriptManager on the page takes over even on full requests, so the include is
            // registered with the control that asked for it.
            if (ScriptManager.GetCurrent(page) != null)
            {
                // V běžném ScriptManager postbacku nemůžeme používat Page.ClientScript.Xxx.
                // UpdatePanel -> ScriptManager.Xxx registruje skript u updatovaného controlu.
                ScriptManager.RegisterClientScriptInclude(control, type, key, url);
            }
            else
            {
                ClientScriptManager clientScript = page.ClientScript;
                if (!clientScript.IsClientScriptIncludeRegistered(type, key))
                {
                    clientScript.RegisterClientScriptInclude(type, key, url);
                }
            }
        }

        private static void RegisterCssLink(Control control, string url, bool versioning, bool registerDuringAjaxPostBack)
        {
            Page page = GetPage(control);
			bool isAjaxPostBack = IsAjaxPostBack(page);

            if (isAjaxPostBack && !registerDuringAjaxPostBack)
            {
                return;
            }

            // The identity drops the v parameter, so one stylesheet requested with different
            // versions counts once. Example: "/css/a.css?x=1&v=5" has the identity
            // "/css/a.css?x=1".
            string finalUrl = AppendVersion(url, versioning);
            string cssIdentity = RemoveOwnVersionParameter(finalUrl);

            // Unlike scripts, the key is not scoped by type, so the same stylesheet from any
            // caller is added once.
            string registrationKey = "css:" + cssIdentity;
            if (IsRegisteredInCurrentRequest(page, registrationKey))
            {
                return;
            }

            // Starý full postback: lze přidat do <head>.
            if (!isAjaxPostBack && page.Header != null)
            {
                // An HtmlLink already among the head's controls with the same identity, compared
                // ignoring case, stops a second link from being added.
                if (ExistStyleInPage(page, finalUrl))
                {
                    return;
                }

                HtmlLink cssInclude = new HtmlLink();
                cssInclude.Href = finalUrl;
                cssInclude.Attributes.Add("rel", "stylesheet");
                cssInclude.Attributes.Add("type", "text/css");
                page.Header.Controls.Add(cssInclude);
                return;
            }

            // UpdatePanel/AJAX postback: CSS nelze spolehlivě vložit do hlavičky,
            // proto doplníme link dynamicky u klienta, pokud stejná URL ještě není v DOMu.
            RegisterCssLinkClientSide(control, finalUrl);
        }

        private static void RegisterCssLinkClientSide(Control control, string url)
        {
            // Hashing the identity gives a short key of fixed length that stays the same when only
            // the version changes.
            string clientKey = CreateClientKey("css", RemoveOwnVersionParameter(url));
            // Encoding keeps quotes and backslashes in the URL from ending the single-quoted
            // JavaScript string.
            string encodedUrl = HttpUtility.JavaScriptStringEncode(url);

            // In the browser, each stylesheet link's href is normalized like the new one, dropping
            // any v parameter and lowercasing the path but not the query. The new link is appended
            // to the head only when none matches.
            string script = @"
                (function () {
                    var href = '" + encodedUrl + @"';

                    function normalizeUrl(u) {
                        var a = document.createElement('a');
                        a.href = u;

                        var query = a.search ? a.search.substring(1).split('&') : [];
                        var kept = [];

                        for (var i = 0; i < query.length; i++) {
                            if (!query[i]) {
                                continue;
                            }

                            var name = query[i].split('=')[0].toLowerCase();

                            if (name !== 'v') {
                                kept.push(query[i]);
                            }
                        }

                        return a.protocol + '//' + a.host + a.pathname.toLowerCase() + (kept.length ? '?' + kept.join('&') : '');
                    }

                    var target = normalizeUrl(href);
                    var links = document.getElementsByTagName('link');

                    for (var i = 0; i < links.length; i++) {
                        var rel = (links[i].getAttribute('rel') || '').toLowerCase();

                        if (rel === 'stylesheet' && normalizeUrl(links[i].href || links[i].getAttribute('href')) === target) {
                            return;
                        }
                    }

                    var link = document.createElement('link');
                    link.rel = 'stylesheet';
                    link.type = 'text/css';
                    link.href = href;

                    document.getElementsByTagName('head')[0].appendChild(link);
                })();
                ";

            // The control's type scopes the startup key.
            RegisterStartupScript(control, control.GetType(), clientKey, script, true);
        }

        private static void RegisterStartupScript(Control control, Type type, string key, string script, bool addScriptTags)
        {
            Page page = GetPage(control);
            // A separate startup: prefix keeps startup keys apart from script includes that share
            // a type and key.
            string registrationKey = "startup:" + type.FullName + ":" + key;

            if (IsRegisteredInCurrentRequest(page, registrationKey))
            {
                return;
            }

            if (ScriptManager.GetCurrent(page) != null)
            {
                ScriptManager.RegisterStartupScript(control, type, key, script, addScriptTags);
            }
            else
            {
                ClientScriptManager clientScript = page.ClientScript;
                if (!clientScript.IsStartupScriptRegistered(type, key))
                {
                    clientScript.RegisterStartupScript(type, key, script, addScriptTags);
                }
            }
        }

        /// <summary>
        /// Only HtmlLink controls among the head's children are checked; other content in the head
        /// is not inspected.
        /// </summary>
        private static bool ExistStyleInPage(Page page, string url)
        {
            if (page.Header == null)
            {
                return false;
            }

            string cssIdentity = RemoveOwnVersionParameter(url);

            foreach (Control control in page.Header.Controls)
            {
                HtmlLink linkControl = control as HtmlLink;
                if (linkControl != null)
                {
                    if (string.Equals(RemoveOwnVersionParameter(linkControl.Href), cssIdentity, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Absolute and protocol-relative URLs pass through unchanged; anything else goes to
        /// VirtualPathUtility.ToAbsolute, which turns an app-relative path starting with ~ into a
        /// root-relative one.
        /// </summary>
        private static string ResolveUrl(string url)
        {
            Uri absoluteUri;
            if (Uri.TryCreate(url, UriKind.Absolute, out absoluteUri))
            {
                return url;
            }

            if (url.StartsWith("//"))
            {
                return url;
            }

            return VirtualPathUtility.ToAbsolute(url);
        }

        /// <summary>
        /// The fragment is cut off first so the parameter lands before it. Examples: "a.js#top"
        /// becomes "a.js?v=N#top", "a.js?" becomes "a.js?v=N", and "a.js?x=1" becomes
        /// "a.js?x=1&amp;v=N".
        /// </summary>
        private static string AppendVersion(string url, bool versioning)
        {
            if (!versioning)
            {
                return url;
            }

            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            string fragment = string.Empty;
            string urlWithoutFragment = url;

            int fragmentIndex = url.IndexOf('#');
            if (fragmentIndex >= 0)
            {
                fragment = url.Substring(fragmentIndex);
                urlWithoutFragment = url.Substring(0, fragmentIndex);
            }

            string separator;
            if (urlWithoutFragment.Contains("?"))
            {
                if (urlWithoutFragment.EndsWith("?") || urlWithoutFragment.EndsWith("&"))
                {
                    separator = string.Empty;
                }
                else
                {
                    separator = "&";
                }
            }
            else
            {
                separator = "?";
            }

            return urlWithoutFragment + separator + "v=" + HttpUtility.UrlEncode(GetScriptVersion()) + fragment;
        }

        /// <summary>
        /// Drops every parameter named v, in any case, and every empty or blank parameter, keeping
        /// the others in order along with the fragment. Example: "/a.css?V=3&amp;&amp;x=1#f"
        /// becomes "/a.css?x=1#f", and "/a.css?v=3" becomes "/a.css".
        /// </summary>
        private static string RemoveOwnVersionParameter(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            string fragment = string.Empty;
            string urlWithoutFragment = url;

            int fragmentIndex = url.IndexOf('#');
            if (fragmentIndex >= 0)
            {
                fragment = url.Substring(fragmentIndex);
                urlWithoutFragment = url.Substring(0, fragmentIndex);
            }

            int queryIndex = urlWithoutFragment.IndexOf('?');
            if (queryIndex < 0)
            {
                return urlWithoutFragment + fragment;
            }

            string path = urlWithoutFragment.Substring(0, queryIndex);
            string query = urlWithoutFragment.Substring(queryIndex + 1);
            string[] paramsArray = query.Split('&');
            StringBuilder sb = new StringBuilder();

            foreach (string param in paramsArray)
            {
                if (string.IsNullOrWhiteSpace(param))
                {
                    continue;
                }

                string name = param;
                int index = param.IndexOf('=');
                if (index >= 0)
                {
                    name = param.Substring(0, index);
                }

                if (!string.Equals(name, "v", StringComparison.OrdinalIgnoreCase))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("&");
                    }

                    sb.Append(param);
                }
            }

            if (sb.Length == 0)
            {
                return path + fragment;
            }

            return path + "?" + sb.ToString() + fragment;
        }

        private static bool IsAjaxPostBack(Page page)
        {
            ScriptManager manager = ScriptManager.GetCurrent(page);
            // Without a ScriptManager the request is treated as a normal one.
            return manager != null && manager.IsInAsyncPostBack;
        }

        /// <summary>
        /// A Page is used as itself; any other control must already be attached to a page,
        /// otherwise InvalidOperationException is thrown.
        /// </summary>
        private static Page GetPage(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");

            Page page = control as Page;
            if (page == null)
            {
                page = control.Page;
            }

            if (page == null)
            {
                throw new InvalidOperationException("Control není připojen ke stránce.");
            }

            return page;
        }

        /// <summary>
        /// The first call for a key marks it in page.Items and returns false; later calls in the
        /// same request return true. The class-name prefix keeps these entries apart from other
        /// users of page.Items.
        /// </summary>
        private static bool IsRegisteredInCurrentRequest(Page page, string key)
        {
            string registrationKey = typeof(TRegisteredScripts).FullName + ":" + key;

            if (page.Items.Contains(registrationKey))
            {
                return true;
            }

            page.Items[registrationKey] = true;
            return false;
        }

        /// <summary>
        /// SHA1 gives 20 bytes, and UrlTokenEncode turns them into text without characters that are
        /// special in URLs, so keys have the same length for any input; null is hashed as an empty
        /// string.
        /// </summary>
        private static string CreateClientKey(string prefix, string value)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
                byte[] hash = sha1.ComputeHash(bytes);

                return prefix + "_" + HttpServerUtility.UrlTokenEncode(hash);
            }
        }
        /// <summary>
        /// Takes the first match of digits, a dot, digits and one letter in AlriDor.Globals.Verze
        /// and joins its digits with the letter's character code. Example: "2.15b" gives digits 215
        /// and code 98, so the result is 21598.
        /// </summary>
        public static string GetScriptVersion()
        {
            string ver = AlriDor.Globals.Verze;

            if (!string.IsNullOrWhiteSpace(ver))
            {
                Match m = Regex.Match(ver, @"\d+\.\d+[a-zA-Z]{1}");

                if (m.Success)
                {
                    string value = m.Value;

                    char suffix = value[value.Length - 1];
                    string numberPart = Regex.Replace(value, @"\D", "");

                    int suffixCode = suffix;

                    return numberPart +  suffixCode.ToString();
                }
            }

            // Without a match the result is a new random number from 1 to 1023 on each call.
            return new Random().Next(1, 1024).ToString();
        }

    }
}
