using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The account's "Load Content" tab and OoyalaHttpHandler on the web host (WebHost.exe on a copy of the web root).</summary>
    [Collection("Ooyala API")]
    public class OoyalaWebTests : IClassFixture<OoyalaWebTests.WebSite>
    {
        private const string AccountId = "{00700000-0000-4000-8000-0000000000AC}";
        private const string Handler = "/sitecore%20modules/shell/Ooyala/OoyalaHttpHandler.ashx?";

        private readonly WebSite site;

        public OoyalaWebTests(OoyalaServer server, WebSite site)
        {
            this.site = site;
            site.Start();
        }

        [Fact]
        public void LoadContentTabLoadsItsAccountThroughTheHandlerAndFollowsTheJob()
        {
            string page = site.Get("/sitecore%20modules/shell/Ooyala/EditorTabs/ContentLoader.aspx?id=" + AccountId);
            Func<string, string> hidden = id => Uri.EscapeDataString(Regex.Match(page, "id=\"" + id + "\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value);
            string account = "accountId=" + hidden("dAccountItemId");

            JObject started = JObject.Parse(site.Get(Handler + "type=6&" + account + "&apiKey=" + hidden("tbApiKeyHiden") + "&apiSecret=" + hidden("tbApiSecretHiden")));
            JObject status = started;
            for (int i = 0; i < 200 && (int)status["Status"] == 1; i++)
            {
                Thread.Sleep(100);
                status = JObject.Parse(site.Get(Handler + "type=7&" + account));
            }

            Assert.Equal("Initializing", (string)started["Action"]);
            Assert.Equal(2, (int)status["Status"]);
            Assert.Equal("Process is finished with success!", (string)status["Action"]);
            Assert.Contains("Item 'Labels List' is created!", status["Logs"].Select(l => (string)l));
            XElement loaded = XDocument.Load(Path.Combine(site.Root, "App_Data", "items", "master", "master.xml")).Descendants("item").Single(e => (string)e.Attribute("id") == AccountId);
            Assert.Equal(new[] { "Labels List", "Media Content", "Players List" }, loaded.Elements("item").Select(e => (string)e.Attribute("name")));
            Assert.Equal(0, (int)JObject.Parse(site.Get(Handler + "type=7&accountId=nonsense"))["Status"]);
        }

        /// <summary>The web host on a copy of the web root, with an account of the test server.</summary>
        public class WebSite : IDisposable
        {
            private Process process;
            private int port;

            public WebSite()
            {
                Root = Path.Combine(Path.GetTempPath(), "backend-ooyala-" + Guid.NewGuid().ToString("N"));
            }

            public string Root { get; private set; }

            /// <summary>Starts the web host once, pointed at the server of the tests' web root.</summary>
            public void Start()
            {
                if (process != null)
                    return;
                var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(WebSite).Assembly.Location));
                while (!Directory.Exists(Path.Combine(dir.FullName, "Website", "App_Config")))
                    dir = dir.Parent;
                WebRoot.CopyFolder(Path.Combine(dir.FullName, "Website"), Root);
                string config = Path.Combine("App_Config", "Include", "Sitecore.Ooyala.config");
                File.Copy(Path.Combine(Environment.GetEnvironmentVariable("SITECORE_WEBROOT"), config), Path.Combine(Root, config), true);
                File.WriteAllText(Path.Combine(Root, "App_Data", "items", "master", "account.xml"), string.Format(
                    "<items><item id=\"{0}\" name=\"Web Account\" template=\"{{C4F77C63-059A-41A0-862C-FA29B8DA262E}}\" parent=\"{{3D6658D8-A0BF-4E75-B3E2-D050FABCF4E1}}\">" +
                    "<field name=\"API Key\">{1}</field><field name=\"API Secret\">{2}</field></item></items>", AccountId, OoyalaServer.Key, OoyalaServer.Secret));
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var start = new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1}", Path.Combine(Root, "bin", "WebHost.exe"), port)) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                start.EnvironmentVariables["SITECORE_WEBROOT"] = Root;
                process = Process.Start(start);
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                for (int i = 0; i < 100 && Get("/") == null; i++)
                    Thread.Sleep(200);
            }

            /// <summary>The answer to a GET, or null when the host does not answer.</summary>
            public string Get(string url)
            {
                try
                {
                    using (var client = new WebClient())
                        return client.DownloadString("http://127.0.0.1:" + port + url);
                }
                catch (WebException e)
                {
                    return e.Response == null ? null : new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                }
            }

            public void Dispose()
            {
                if (process != null)
                {
                    process.Kill();
                    process.WaitForExit();
                }
                Directory.Delete(Root, true);
            }
        }
    }
}
