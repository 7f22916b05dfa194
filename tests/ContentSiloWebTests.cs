/*
 * Runs the content silo module's pages against a live copy of the web root, served by WebHost.exe
 * under mono, and reads the resulting item tree straight from the XML store. The nested WebHost
 * fixture copies the Website folder to a temporary directory, seeds two silo sections and a news
 * feed, starts the host on a free loopback port and waits until it answers. Each test posts a
 * module form through Post, which first fetches the page to copy its hidden fields. It then checks
 * item paths in master.xml or fetches pages by URL. All three tests share one host, so each works
 * on its own section or feed to keep their changes apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Sitecore.SharedSource.ContentSilo's pages and its silo URLs on the web host (WebHost.exe on a copy of the web root).</summary>
    public class ContentSiloWebTests : IClassFixture<ContentSiloWebTests.WebHost>
    {
        /// <summary>
        /// One instance for the whole class through IClassFixture, so state left by one test is
        /// visible to the others.
        /// </summary>
        private readonly WebHost host;

        public ContentSiloWebTests(WebHost host)
        {
            this.host = host;
        }

        [Fact]
        public void SiloProcessorMovesSiloItemsIntoHashedFolders()
        {
            // Only the Moved section is given as the start path, which leaves the Mapped section
            // untouched for the URL test.
            Assert.Equal(HttpStatusCode.OK, host.Post("SiloProcessor.aspx", "StartPath", "/sitecore/content/Home/Moved"));

            // The news item's id begins with 9F3C and it lands three folders deep as 9/F/3, one
            // folder per leading hex character of its id, and keeps its own name.
            Assert.Equal("/sitecore/content/Home/Moved/9/F/3/Launch Day", host.ItemPath("{9F3C0000-0000-4000-8000-000000000002}"));
            // Contacts uses the same template as the Archive folder rather than the news template,
            // so it is expected to stay where it was.
            Assert.Equal("/sitecore/content/Home/Moved/Archive/Contacts", host.ItemPath("{22AA0000-0000-4000-8000-000000000004}"));
        }

        [Fact]
        public void UrlMapperRegistersUrlsThatPagesResolve()
        {
            Assert.Equal(HttpStatusCode.OK, host.Post("UrlMapper.aspx", "StartPath", "/sitecore/content/Home/Mapped"));

            // The URL is the section and item names lowercased, with the space escaped; the item's
            // heading in the page shows which item the URL resolved to.
            Assert.Contains("<h1>Second Release</h1>", host.Get("/mapped/second%20release"));
            // Get turns a 404 into null, so this asserts that Contacts got no URL.
            Assert.Null(host.Get("/mapped/contacts"));
        }

        [Fact]
        public void XmlImporterImportsNewsIntoHashedFoldersUntilABadDate()
        {
            // The second feed entry's date cannot be parsed, so the page answers 500 and the third
            // entry is never reached.
            Assert.Equal(HttpStatusCode.InternalServerError, host.Post("XmlImporterForm.aspx", "XMLFilePath", "~/App_Data/news.xml"));

            // News items are picked by template among all descendants of that item, wherever the
            // hashed folders put them.
            XElement[] news = host.Items().Single(e => (string)e.Attribute("id") == "{24C5FCDD-C195-4179-9600-190315EC78DF}").Descendants("item").Where(e => (string)e.Attribute("template") == "{76B4D6A3-895E-40B1-BA9C-10E7F36D27AB}").ToArray();
            // The entry with the bad date exists as an item too, so an item is created before its
            // date is read; sorting keeps the comparison independent of tree order.
            Assert.Equal(new[] { "Rates Hold Steady", "Strike Ends" }, news.Select(e => (string)e.Attribute("name")).OrderBy(n => n));
            // Each item sits three single-character folders below Articles.
            Assert.All(news, e => Assert.Matches("^/sitecore/content/Home/Articles/./././[^/]+$", host.ItemPath((string)e.Attribute("id"))));
            // The feed's "yyyy-MM-dd HH:mm" date is stored in the compact yyyyMMddTHHmmss form.
            Assert.Equal("20250301T093000", news.Single(e => (string)e.Attribute("name") == "Rates Hold Steady").Elements("field").Single(f => (string)f.Attribute("name") == "date").Value);
            Assert.Contains("<h1>Rates Hold Steady</h1>", host.Get("/articles/rates%20hold%20steady"));
        }

        public class WebHost : IDisposable
        {
            /// <summary>
            /// A fresh GUID gives every host its own folder; Dispose deletes it.
            /// </summary>
            private readonly string root = Path.Combine(Path.GetTempPath(), "backend-webhost-" + Guid.NewGuid().ToString("N"));
            private readonly Process process;
            private readonly int port;

            /// <summary>
            /// xUnit builds class fixtures through this public parameterless constructor; derived
            /// hosts pass a preparation step to the protected one.
            /// </summary>
            public WebHost() : this(null)
            {
            }

            /// <summary>A web host whose web root is first prepared (content added, Host.exe run on it).</summary>
            protected WebHost(Action<string> prepare)
            {
                // Walks up from the test assembly's folder until it finds a Website folder with
                // App_Config; if none exists, Parent becomes null and the loop throws.
                var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(WebHost).Assembly.Location));
                while (!Directory.Exists(Path.Combine(dir.FullName, "Website", "App_Config")))
                    dir = dir.Parent;
                WebRoot.CopyFolder(Path.Combine(dir.FullName, "Website"), root);
                // Sections is formatted with the section name and two id prefixes: {1} for the
                // first news item and {2} for every other item, so the Moved and Mapped sections
                // get distinct ids.
                File.WriteAllText(Path.Combine(root, "App_Data", "items", "master", "moved.xml"), string.Format(Sections, "Moved", "9F3C", "22AA"));
                File.WriteAllText(Path.Combine(root, "App_Data", "items", "master", "mapped.xml"), string.Format(Sections, "Mapped", "4D1E", "33BB"));
                File.WriteAllText(Path.Combine(root, "App_Data", "news.xml"), NewsXml);
                // The preparation runs on the copied root before the host starts, so the host sees
                // its changes at startup.
                if (prepare != null)
                    prepare(root);
                // Binding to port 0 lets the OS pick a free port, which is read, released and
                // handed to the host.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var start = new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1}", Path.Combine(root, "bin", "WebHost.exe"), port)) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                // The host reads its web root from this variable.
                start.EnvironmentVariables["SITECORE_WEBROOT"] = root;
                process = Process.Start(start);
                // Both redirected streams are drained asynchronously so the host cannot block on a
                // full pipe.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // Polls the root page up to 100 times, 200 ms apart (about 20 seconds), until any
                // status comes back; 0 means nothing answered yet.
                for (int i = 0; i < 100 && Request("/").Key == 0; i++)
                    Thread.Sleep(200);
            }

            public HttpStatusCode Post(string page, string field, string value)
            {
                // The form's own field, the database choice, and the run button's name and value,
                // which make the page treat the post as a click on Run.
                var values = new Dictionary<string, string> { { field, value }, { "DatabaseName", "master" }, { "RunButton", "Run" } };
                // Module pages live under "/sitecore modules/shell/silo/", with the space escaped.
                return (HttpStatusCode)Submit("/sitecore%20modules/shell/silo/" + page, values).Key;
            }

            /// <summary>Posts a page's form with its hidden fields and the given values: the status and the page that it answers.</summary>
            public KeyValuePair<int, string> Submit(string url, Dictionary<string, string> values, CookieContainer cookies = null)
            {
                // A GET first, to read the ASP.NET hidden fields that the page expects back on the
                // postback.
                string form = Request(url, cookies).Value;
                // Every hidden input whose name starts with two underscores is copied, overwriting
                // any value under the same key; the caller's dictionary is changed in place.
                foreach (Match hidden in Regex.Matches(form, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                    values[hidden.Groups[1].Value] = hidden.Groups[2].Value;
                // Only values are escaped, so keys must be plain names.
                return Request(url, cookies, string.Join("&", values.Select(v => v.Key + "=" + Uri.EscapeDataString(v.Value))));
            }

            /// <summary>Signs a user (sitecore\admin unless given) in on the sign-in page; the cookies then carry the sign-in.</summary>
            public void SignIn(CookieContainer cookies, string userName = "sitecore\\admin", string password = "admin")
            {
                // The return URL "/" is escaped in the query; the answered page is discarded and
                // only the cookies keep the result.
                Submit("/sitecore/login/?ReturnUrl=%2f", new Dictionary<string, string> { { "UserName", userName }, { "Password", password }, { "SignInButton", "Sign in" } }, cookies);
            }

            /// <summary>The host's address, http://127.0.0.1:PORT.</summary>
            public string BaseUrl
            {
                get { return "http://127.0.0.1:" + port; }
            }

            /// <summary>The web root that the host serves.</summary>
            public string Root
            {
                get { return root; }
            }

            /// <summary>The page at a URL, or null when it is not found.</summary>
            public string Get(string url)
            {
                KeyValuePair<int, string> response = Request(url);
                // Any other status, 500 included, still returns the body.
                return response.Key == 404 ? null : response.Value;
            }

            public IEnumerable<XElement> Items()
            {
                // Reloaded on every call, so each read sees the host's latest writes to
                // master.xml.
                return XDocument.Load(Path.Combine(root, "App_Data", "items", "master", "master.xml")).Descendants("item");
            }

            public string ItemPath(string id)
            {
                XElement item = Items().Single(e => (string)e.Attribute("id") == id);
                // Joins the names of the item and its item ancestors from the outermost inward,
                // e.g. Home, Moved, 9, F, 3, Launch Day.
                return string.Concat(item.AncestorsAndSelf("item").Reverse().Select(e => "/" + (string)e.Attribute("name")));
            }

            /// <summary>A GET, or with a form a POST, of a URL of the host: the status (0 when the host does not answer) and the page.</summary>
            public KeyValuePair<int, string> Request(string url, CookieContainer cookies = null, string form = null, string userAgent = null)
            {
                var request = (HttpWebRequest)WebRequest.Create(BaseUrl + url);
                // A null container sends no cookies.
                request.CookieContainer = cookies;
                request.UserAgent = userAgent;
                if (form != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (var writer = new StreamWriter(request.GetRequestStream()))
                        writer.Write(form);
                }
                // HttpWebRequest throws WebException for error statuses; the response inside it
                // still carries the status and body.
                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                        return Read(response);
                }
                catch (WebException e)
                {
                    // No response means the connection failed, reported as status 0, which is what
                    // the startup loop waits past.
                    return e.Response == null ? new KeyValuePair<int, string>(0, null) : Read((HttpWebResponse)e.Response);
                }
            }

            private static KeyValuePair<int, string> Read(HttpWebResponse response)
            {
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return new KeyValuePair<int, string>((int)response.StatusCode, reader.ReadToEnd());
            }

            public void Dispose()
            {
                // Killed, then waited on so the host no longer holds files when the folder is
                // deleted.
                process.Kill();
                process.WaitForExit();
                Directory.Delete(root, true);
            }

            // A silo host under Home with two news items and a folder in an archive folder, not yet in hashed folders.
            private const string Sections = @"<items>
  <item id=""{{{2}0000-0000-4000-8000-000000000001}}"" name=""{0}"" template=""{{51100000-0000-4000-8000-000000000002}}"" parent=""{{5C1A0001-0000-4000-8000-000000000007}}"">
    <item id=""{{{2}0000-0000-4000-8000-000000000005}}"" name=""Archive"" template=""{{5C1A0002-0000-4000-8000-000000000005}}"">
      <item id=""{{{1}0000-0000-4000-8000-000000000002}}"" name=""Launch Day"" template=""{{76B4D6A3-895E-40B1-BA9C-10E7F36D27AB}}"" />
      <item id=""{{{2}0000-0000-4000-8000-000000000003}}"" name=""Second Release"" template=""{{76B4D6A3-895E-40B1-BA9C-10E7F36D27AB}}"" />
      <item id=""{{{2}0000-0000-4000-8000-000000000004}}"" name=""Contacts"" template=""{{5C1A0002-0000-4000-8000-000000000005}}"" />
    </item>
  </item>
</items>";

            /// <summary>
            /// Three entries in feed order: a valid date, an unparsable one, and one after it.
            /// </summary>
            private const string NewsXml = @"<feed>
  <news><title>Rates Hold Steady</title><author>Ann Lee</author><date>2025-03-01 09:30</date><text>The bank kept its rates.</text></news>
  <news><title>Strike Ends</title><author>Cy Ho</author><date>not a date</date><text>Work resumes.</text></news>
  <news><title>After The Bad One</title><author>Di Ng</author><date>2025-03-04</date><text>Never imported.</text></news>
</feed>";
        }
    }
}
