// Test harness: hosts a test site in an ASP.NET application (Mono's System.Web) and acts as a browser that
// gets pages and posts their forms back with the session cookie.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AlriDor.WebControls.Tests
{
    /// <summary>Runs inside the web application's domain.</summary>
    public sealed class SiteHost : MarshalByRefObject
    {
        /// <summary>
        /// A null lease never expires, so the proxy that the test domain holds to this object in
        /// the application's domain stays valid however long the gaps between tests are.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        /// <summary>
        /// Runs one request through the ASP.NET runtime and waits up to 60 seconds for
        /// EndOfRequest. After a timeout it still returns what was written so far. It returns
        /// status, body decoded as UTF-8, last cookie and header text as four strings so that only
        /// plain values cross the domain boundary.
        /// </summary>
        public string[] Process(string page, string query, string body, string cookie, bool async)
        {
            var wr = new Request(page, query, body, cookie, async);
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne(60000);
            return new[] { wr.Status.ToString(), Encoding.UTF8.GetString(wr.Output.ToArray()), wr.Cookie, wr.Headers.ToString() };
        }

        /// <summary>
        /// Feeds the runtime a preloaded body and a cookie, and captures status, headers and body
        /// in memory instead of in the TextWriter.Null given to the base class.
        /// </summary>
        private sealed class Request : SimpleWorkerRequest
        {
            private readonly byte[] _body;
            private readonly string _cookie;
            private readonly bool _async;
            public readonly MemoryStream Output = new MemoryStream();
            public readonly StringBuilder Headers = new StringBuilder();
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public int Status = 200;
            public string Cookie;

            public Request(string page, string query, string body, string cookie, bool async) : base(page, query, TextWriter.Null)
            {
                _async = async;
                // A null body makes the request a GET, while an empty string gives a POST with a
                // zero-length body.
                _body = body == null ? null : Encoding.UTF8.GetBytes(body);
                _cookie = cookie;
            }

            public override string GetHttpVerbName() => _body == null ? "GET" : "POST";
            public override byte[] GetPreloadedEntityBody() => _body;
            public override int GetPreloadedEntityBodyLength() => _body?.Length ?? 0;
            /// <summary>
            /// The whole body is preloaded, so ReadEntityBody has nothing more to give and returns
            /// 0.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            public override int ReadEntityBody(byte[] buffer, int size) => 0;

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    // This matches the url-encoded body that Browser.Post builds.
                    case HeaderContentType: return _body == null ? null : "application/x-www-form-urlencoded";
                    case HeaderContentLength: return _body?.Length.ToString();
                    case HeaderCookie: return _cookie;
                    // A fixed user agent keeps the runtime's browser detection the same on every
                    // request.
                    case HeaderUserAgent: return "Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0";
                }
                return base.GetKnownRequestHeader(index);
            }

            /// <summary>
            /// ScriptManager treats a request with this header as an UpdatePanel postback and
            /// answers with a partial-page delta instead of a full page.
            /// </summary>
            public override string[][] GetUnknownRequestHeaders() =>
                _async ? new[] { new[] { "X-MicrosoftAjax", "Delta=true" } } : null;

            public override void SendStatus(int statusCode, string statusDescription) => Status = statusCode;

            /// <summary>
            /// Known headers are turned into their names so that every response header takes the
            /// one path below and ends up in Headers.
            /// </summary>
            public override void SendKnownResponseHeader(int index, string value) =>
                SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Headers.Append(name).Append(": ").Append(value).Append('\n');
                if (name.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase))
                {
                    // Only name=value before the first ';' is kept. For example,
                    // "ASP.NET_SessionId=abc; path=/; HttpOnly" gives "ASP.NET_SessionId=abc". A
                    // later Set-Cookie in the same response replaces an earlier one.
                    Cookie = value.Split(';')[0];
                }
            }

            public override void SendResponseFromMemory(byte[] data, int length) => Output.Write(data, 0, length);

            /// <summary>
            /// The native overload copies the bytes into a managed array before appending them to
            /// Output.
            /// </summary>
            public override void SendResponseFromMemory(IntPtr data, int length)
            {
                var bytes = new byte[length];
                System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, length);
                Output.Write(bytes, 0, length);
            }
            /// <summary>
            /// Releases the wait in Process.
            /// </summary>
            public override void EndOfRequest() => Done.Set();
        }
    }

    /// <summary>One browser with its own session, on the shared test site.</summary>
    public sealed class Browser
    {
        /// <summary>
        /// Connection to the local PostgreSQL test database, used by Db both here and from tests.
        /// </summary>
        public const string ConnectionString = "Host=localhost;Database=alridor_test;Username=alridor;Password=alridor";
        /// <summary>
        /// Guards the lazy creation of the one SiteHost shared by every Browser; _site is the
        /// physical root of the test site.
        /// </summary>
        private static readonly object Lock = new object();
        private static SiteHost _host;
        private static string _site;
        /// <summary>
        /// The session cookie from the last response that set one, sent with every later request of
        /// this browser.
        /// </summary>
        private string _cookie;
        /// <summary>
        /// Page and query of the last request; Post sends its form back here.
        /// </summary>
        private string _page;

        public string Html { get; private set; }
        public string Headers { get; private set; }
        public int Status { get; private set; }

        /// <summary>Posts as an UpdatePanel does (an async postback).</summary>
        public bool Async { get; set; }

        /// <summary>
        /// The first call builds the site and starts the application; later calls return the same
        /// host.
        /// </summary>
        private static SiteHost Host
        {
            get
            {
                lock (Lock)
                {
                    if (_host == null)
                    {
                        // The DLLs are copied into web/bin before the host is created because the
                        // new application domain loads assemblies, including the one with
                        // SiteHost, from that bin folder.
                        string bin = AppDomain.CurrentDomain.BaseDirectory;
                        _site = Path.Combine(bin, "web") + "/";
                        Directory.CreateDirectory(_site + "bin");
                        foreach (string dll in Directory.GetFiles(bin, "*.dll"))
                        {
                            File.Copy(dll, _site + "bin/" + Path.GetFileName(dll), true);
                        }
                        foreach (string file in Directory.GetFiles(Path.Combine(bin, "Site"), "*", SearchOption.AllDirectories))
                        {
                            // The Site folder's path plus one separator is cut off. For example,
                            // bin/Site/Sub/Grid.aspx becomes web/Sub/Grid.aspx.
                            string target = _site + file.Substring(Path.Combine(bin, "Site").Length + 1);
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            File.Copy(file, target, true);
                        }
                        // Emptied once per test run, before the site starts, so settings saved by
                        // an earlier run do not carry over.
                        Db("TRUNCATE uzivatelske_nastaveni, nastaveni_gridu");
                        _host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", _site);
                    }
                    return _host;
                }
            }
        }

        /// <summary>Runs SQL on the test database (@p0, @p1, … are the values) and gives the first value.</summary>
        public static object Db(string sql, params object[] values)
        {
            using (var con = new Npgsql.NpgsqlConnection(ConnectionString))
            using (var cmd = new Npgsql.NpgsqlCommand(sql, con))
            {
                // Parameters are named p0, p1 and so on in the order given. ExecuteScalar returns
                // the first column of the first row, or null when there are no rows.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("p" + i, values[i]);
                con.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Gets a page of the test site (tests/…/Site), e.g. "Grid.aspx?user=5".</summary>
        public string Get(string page) => Send(page, null);

        /// <summary>
        /// Posts the form of the last page back as a browser does: its fields (checked boxes and selected options
        /// only), the given values on top (null removes a field), and the event target and argument.
        /// </summary>
        public string Post(string eventTarget = "", string eventArgument = "", params (string Name, string Value)[] values)
        {
            // Fields come from the HTML of the last response, so Get or a previous Post must come
            // first.
            var fields = FormFields(Html);
            fields["__EVENTTARGET"] = eventTarget;
            fields["__EVENTARGUMENT"] = eventArgument;
            foreach (var v in values)
            {
                // A null value drops the field, which is how a test unchecks a box or leaves out
                // an input.
                if (v.Value == null) fields.Remove(v.Name); else fields[v.Name] = v.Value;
            }
            // Each key and value is URL-encoded and the pairs are joined in dictionary order.
            string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            return Send(_page, body);
        }

        /// <summary>The name of the form field whose name ends with the given control ID.</summary>
        public string Field(string id) =>
            Regex.Matches(Html, "name=\"([^\"]+)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value))
                .First(n => n == id || n.EndsWith("$" + id));

        /// <summary>
        /// The page is split at the first '?' only. For example, "Grid.aspx?user=5&amp;a=?" gives
        /// path "Grid.aspx" and query "user=5&amp;a=?". A 4xx status is returned normally, while
        /// 500 and above throw with the body.
        /// </summary>
        private string Send(string page, string body)
        {
            _page = page;
            string[] parts = page.Split(new[] { '?' }, 2);
            string[] r = Host.Process(parts[0], parts.Length > 1 ? parts[1] : "", body, _cookie, Async);
            Status = int.Parse(r[0]);
            Html = r[1];
            // A response without Set-Cookie keeps the session cookie already held.
            _cookie = r[2] ?? _cookie;
            Headers = r[3];
            if (Status >= 500)
            {
                throw new InvalidOperationException("HTTP " + Status + "\n" + Html);
            }
            return Html;
        }

        /// <summary>
        /// Scans the HTML with regular expressions. When names repeat, the last field with a given
        /// name wins.
        /// </summary>
        private static Dictionary<string, string> FormFields(string html)
        {
            var fields = new Dictionary<string, string>();
            string Attr(string tag, string name)
            {
                Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
            }
            foreach (Match m in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = Attr(m.Value, "name"), type = (Attr(m.Value, "type") ?? "text").ToLowerInvariant();
                // Submit, image and button inputs are skipped; the caller names the event target
                // instead.
                if (name == null || type == "submit" || type == "image" || type == "button") continue;
                // An unchecked checkbox or radio button is left out, as a browser does.
                if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(m.Value, "\\schecked", RegexOptions.IgnoreCase)) continue;
                // A checked box without a value attribute posts "on", as a browser does.
                fields[name] = Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(html, "<select[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                // The name is read from the opening tag only, so attributes of options cannot be
                // taken for it.
                string name = Attr(m.Value.Substring(0, m.Value.IndexOf('>') + 1), "name");
                var options = Regex.Matches(m.Groups[1].Value, "<option[^>]*>", RegexOptions.IgnoreCase).Cast<Match>().Select(o => o.Value).ToList();
                // With no selected option the first one is posted. A select without options is not
                // posted.
                string selected = options.FirstOrDefault(o => Regex.IsMatch(o, "\\sselected", RegexOptions.IgnoreCase)) ?? options.FirstOrDefault();
                if (name != null && selected != null) fields[name] = Attr(selected, "value");
            }
            // A textarea matches only when its name attribute comes before the tag's closing '>'.
            // Its content is HTML-decoded as the value.
            foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                fields[HttpUtility.HtmlDecode(m.Groups[1].Value)] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            }
            return fields;
        }
    }
}
