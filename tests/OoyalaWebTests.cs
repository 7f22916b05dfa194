/*
 * Checks the Ooyala account's Load Content tab end to end. Host.exe prints the content editor's
 * tab URL, the WebSite host serves that page, and its hidden fields supply the account id, key and
 * secret. A type=6 handler request starts the load, and type=7 requests are polled while Status is
 * 1. The test then reads the account's children from the written master.xml. The WebSite fixture
 * copies the Ooyala config into its root and adds the account item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The account's "Load Content" tab (as the content editor lists it) and OoyalaHttpHandler on the web host (WebHost.exe on a copy of the web root).</summary>
    [Collection("Ooyala API")]
    public class OoyalaWebTests : IClassFixture<OoyalaWebTests.WebSite>
    {
        /// <summary>
        /// The same id is written into account.xml and looked up afterwards in master.xml.
        /// </summary>
        private const string AccountId = "{00700000-0000-4000-8000-0000000000AC}";
        private const string Handler = "/sitecore%20modules/shell/Ooyala/OoyalaHttpHandler.ashx?";

        private readonly WebSite site;

        /// <summary>
        /// Requesting the OoyalaServer makes xUnit create the collection fixture first, so the API
        /// stub is running before the site is used.
        /// </summary>
        public OoyalaWebTests(OoyalaServer server, WebSite site)
        {
            this.site = site;
        }

        [Fact]
        public void LoadContentTabLoadsItsAccountThroughTheHandlerAndFollowsTheJob()
        {
            // Picks the Load Content line out of Host.exe's output and trims a trailing carriage
            // return that the multiline match leaves behind.
            string tab = Regex.Match(SearchTests.RunHost(site.Root, "editor", AccountId), "^tab: Load Content (.+)$", RegexOptions.Multiline).Groups[1].Value.TrimEnd('\r');
            Assert.StartsWith("/sitecore modules/shell/Ooyala/EditorTabs/ContentLoader.aspx?id=", tab);
            string page = site.Get(tab);
            // Reads the value attribute of a hidden input by its element id and URL-escapes it for
            // the handler query.
            Func<string, string> hidden = id => Uri.EscapeDataString(Regex.Match(page, "id=\"" + id + "\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value);
            string account = "accountId=" + hidden("dAccountItemId");

            JObject started = JObject.Parse(site.Get(Handler + "type=6&" + account + "&apiKey=" + hidden("tbApiKeyHiden") + "&apiSecret=" + hidden("tbApiSecretHiden")));
            // The first poll, made just after starting, keeps its HTTP code so the test can check
            // 200 and a still-running Status of 1.
            KeyValuePair<int, string> polled = site.Request(Handler + "type=7&" + account);
            JObject status = started;
            // Polls at most 200 times at 100 ms intervals, which is about twenty seconds.
            for (int i = 0; i < 200 && (int)status["Status"] == 1; i++)
            {
                Thread.Sleep(100);
                status = JObject.Parse(site.Get(Handler + "type=7&" + account));
            }

            Assert.Equal("Initializing", (string)started["Action"]);
            Assert.Equal(200, polled.Key);
            Assert.Equal(1, (int)JObject.Parse(polled.Value)["Status"]);
            Assert.Equal(2, (int)status["Status"]);
            Assert.Equal("Process is finished with success!", (string)status["Action"]);
            Assert.Contains("Item 'Labels List' is created!", status["Logs"].Select(l => (string)l));
            XElement loaded = XDocument.Load(Path.Combine(site.Root, "App_Data", "items", "master", "master.xml")).Descendants("item").Single(e => (string)e.Attribute("id") == AccountId);
            Assert.Equal(new[] { "Labels List", "Media Content", "Players List" }, loaded.Elements("item").Select(e => (string)e.Attribute("name")));
            // An account id that is not recognised gives Status 0.
            Assert.Equal(0, (int)JObject.Parse(site.Get(Handler + "type=7&accountId=nonsense"))["Status"]);
        }

        /// <summary>The web host on a copy of the web root, pointed at the server of the tests' web root, with an account of that server.</summary>
        public class WebSite : ContentSiloWebTests.WebHost
        {
            /// <summary>
            /// The base host runs this action on its copy of the root before starting.
            /// </summary>
            public WebSite() : base(root =>
            {
                string config = Path.Combine("App_Config", "Include", "Sitecore.Ooyala.config");
                // Copies the tests' Sitecore.Ooyala.config, which already points at the stub's
                // port.
                File.Copy(Path.Combine(Environment.GetEnvironmentVariable("SITECORE_WEBROOT"), config), Path.Combine(root, config), true);
                // The doubled braces are string.Format escapes for the template and parent ids.
                File.WriteAllText(Path.Combine(root, "App_Data", "items", "master", "account.xml"), string.Format(
                    "<items><item id=\"{0}\" name=\"Web Account\" template=\"{{C4F77C63-059A-41A0-862C-FA29B8DA262E}}\" parent=\"{{3D6658D8-A0BF-4E75-B3E2-D050FABCF4E1}}\">" +
                    "<field name=\"API Key\">{1}</field><field name=\"API Secret\">{2}</field></item></items>", AccountId, OoyalaServer.Key, OoyalaServer.Secret));
            })
            {
            }
        }
    }
}
