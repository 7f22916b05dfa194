/*
 * Tests the video module's web pages, its player control and a testing layout by asserting on
 * HTML, status codes and files under App_Data. Most tests build a path, either under the modules
 * folder or under the content tree, and send it through the shared WebHost. Pages are fetched with
 * Request; forms are posted with Submit. Where a signed-in user is needed, SignIn first fills a
 * CookieContainer that later calls reuse. xUnit builds the WebHost fixture once for the whole
 * class; its setup step copies content, adds an index and a user, and rebuilds an index. The
 * player control test does not use the host: it renders a VideoPlayer in process.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.UI;
using System.Xml.Linq;
using Sitecore.Video.Brightcove.UI;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Sitecore.Video.Brightcove.Website's pages and sublayout on the web host over the player content of tests/Data, its search pages over the search content, Sitecore.SharedSource.BrightcoveIntegration.Website's testing layout, and Sitecore.Video.Brightcove's player control.</summary>
    public class BrightcoveWebsiteTests : IClassFixture<BrightcoveWebsiteTests.WebHost>
    {
        /// <summary>
        /// URL-encoded prefix of the module pages, with the space written as %20; every module page
        /// path starts with it.
        /// </summary>
        private const string Modules = "/sitecore%20modules/";
        /// <summary>
        /// Script include that some renders emit directly before the object tag; cases join it to
        /// the object tag so that the two must be adjacent.
        /// </summary>
        private const string Script = "<script type=\"text/javascript\" src=\"https://sadmin.brightcove.com/js/BrightcoveExperiences.js\"></script>";
        /// <summary>
        /// Fixture injected by xUnit through IClassFixture, so every test in this class shares the
        /// site that was set up once.
        /// </summary>
        private readonly WebHost host;

        public BrightcoveWebsiteTests(WebHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Each embed code is a URL-encoded query string: %3d is '=', %26 is '&amp;', %23 is '#'
        /// and %2c is ','. The third case spells "PlayerID" and leaves out BackgroundColor,
        /// AutoStart, WMode and the playlist values, so it expects an empty bgcolor, autoStart
        /// false and wmode Window. The second case expects a newline before its object tag rather
        /// than the script include. An empty embed code expects status 500 and an ArgumentException
        /// heading.
        /// </summary>
        [Theory]
        [InlineData("database=master&embedCode=ObjectTagId%3dp1%26BackgroundColor%3d%23000000%26Width%3d480%26Height%3d270%26PlayerId%3d4001%26AutoStart%3dtrue%26WMode%3dOpaque%26VideoId%3d5001%26PlaylistId%3d0%26PlaylistType%3dNone", 200, Script + "<object id=\"p1\"", "<param name=\"autoStart\" value=\"true\" />|<param name=\"wmode\" value=\"Opaque\" />|<param name=\"@videoPlayer\" value=\"5001\" />")]
        [InlineData("embedCode=ObjectTagId%3dp2%26BackgroundColor%3d%23000000%26Width%3d640%26Height%3d360%26PlayerId%3d4002%26VideoId%3d0%26PlaylistIdsAsString%3d6001%2c6002%26PlaylistId%3d0%26PlaylistType%3dTabbed", 200, "\n    <object id=\"p2\"", "<param name=\"@playlistTabs\" value=\"6001,6002\" />")]
        [InlineData("embedCode=ObjectTagId%3dabc%26Width%3d480%26Height%3d270%26PlayerID%3d4001%26VideoId%3d5001", 200, "<object id=\"abc\"", "<param name=\"bgcolor\" value=\"\" />|<param name=\"playerID\" value=\"4001\" />|<param name=\"autoStart\" value=\"false\" />|<param name=\"wmode\" value=\"Window\" />|<param name=\"@videoPlayer\" value=\"5001\" />")]
        [InlineData("embedCode=", 500, "<h1>System.ArgumentException</h1>", "")]
        public void PlayerPageShowsThePlayerOfTheEmbedCode(string query, int status, string start, string parameters)
        {
            // Key is the HTTP status code and Value is the response body, as the asserts below
            // read them.
            KeyValuePair<int, string> page = host.Request(Modules + "Web/Brightcove/Player/Default.aspx?" + query);

            Assert.Equal(status, page.Key);
            Assert.Contains(start, page.Value);
            // RemoveEmptyEntries turns an empty string into no parameters, so for the error case
            // Assert.All checks nothing.
            Assert.All(parameters.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries), parameter => Assert.Contains(parameter, page.Value));
        }

        /// <summary>
        /// The Finished case sends no query, so the data it expects in the registered event is
        /// empty.
        /// </summary>
        [Theory]
        [InlineData("Started", "?video=5001")]
        [InlineData("Paused", "?video=5002")]
        [InlineData("Finished", "")]
        public void AnalyticsPagesRegisterTheVideosEventOnTheVisit(string name, string query)
        {
            // For example, "Started" with "?video=5001" requests
            // BrightcoveVideoStartedEvent.aspx?video=5001 under the modules prefix.
            string url = Modules + "Web/Brightcove/Analytics/BrightcoveVideo" + name + "Event.aspx" + query;

            Assert.Equal(200, host.Request(url).Key);

            // Reads the analytics log in App_Data and keeps only the page element whose url
            // attribute matches the requested URL exactly, query included; Single throws if that
            // page was logged zero times or more than once.
            XElement page = XDocument.Load(Path.Combine(host.Root, "App_Data", "analytics.xml")).Root.Elements("page").Single(p => (string)p.Attribute("url") == url);
            XElement registered = Assert.Single(page.Elements("pageEvent"));
            // Name, key and data are joined with '|' so that one failure shows all three. For
            // Started with ?video=5001 the expected string is "Brightcove Video
            // Started|Started|5001"; the regex strips the leading "?video=".
            Assert.Equal("Brightcove Video " + name + "|" + name + "|" + Regex.Replace(query, "^\\?video=", string.Empty), registered.Attribute("name").Value + "|" + registered.Attribute("key").Value + "|" + registered.Attribute("data").Value);
        }

        /// <summary>
        /// The user agent decides how the player script hooks page load. The Firefox and WebKit
        /// strings expect addEventListener, and the MSIE 8 string expects attachEvent. With no user
        /// agent, the script include is expected directly before the object tag. The last case
        /// expects only the missing-player message.
        /// </summary>
        [Theory]
        [InlineData("{C2DA0000-0000-4000-8000-000000000001}", "Firefox/120.0", "window.addEventListener(\"load\"", "<param name=\"playerID\" value=\"4001\" />|<param name=\"@videoPlayer\" value=\"5001\" />")]
        [InlineData("{C2DA0000-0000-4000-8000-000000000031}", "MSIE 8.0; Trident/4.0", "window.attachEvent(\"onload\"", "<param name=\"playerID\" value=\"4001\" />|<param name=\"@videoPlayer\" value=\"5001\" />")]
        [InlineData("{C2DA0000-0000-4000-8000-000000000002}", "AppleWebKit/537.36", "window.addEventListener(\"load\"", "<param name=\"playerID\" value=\"4002\" />|<param name=\"@playlistTabs\" value=\"6001\" />")]
        [InlineData("{C2DA0000-0000-4000-8000-000000000032}", null, Script + "<object id=\"ctl00_MainContent_vpPlayer\"", "<param name=\"playerID\" value=\"4002\" />|<param name=\"@playlistTabs\" value=\"6001\" />")]
        [InlineData("{B0C00004-0000-4000-8000-000000000004}", null, "No player could be found for this item. Default player may not be set.", "")]
        public void PreviewTabShowsThePlayerOfTheItem(string id, string userAgent, string start, string parameters)
        {
            // No cookies are sent, and the fourth argument carries the user agent. The id is
            // URL-encoded so that its braces survive the query string.
            string page = host.Request(Modules + "Shell/Brightcove/EditorTabs/BrightcoveVideoPreviewTab.aspx?id=" + WebUtility.UrlEncode(id) + "&database=master", null, null, userAgent).Value;

            Assert.Contains(start, page);
            Assert.All(parameters.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries), parameter => Assert.Contains(parameter, page));
            // Exactly one createExperiences call is expected when a user agent is sent, and none
            // without one.
            Assert.Equal(userAgent == null ? 0 : 1, Regex.Matches(page, "createExperiences").Count);
        }

        /// <summary>
        /// The pages live under "/Player Pages". The Select Page cases turn on edit mode with
        /// sc_mode=edit. An anonymous visitor in edit mode should get no object or span at all,
        /// while a signed-in editor should see the select label.
        /// </summary>
        [Theory]
        [InlineData("Video%20Page", false, "<param name=\"@videoPlayer\" value=\"5001\" />")]
        [InlineData("Playlist%20Page", false, "<param name=\"@playlistTabs\" value=\"6001\" />")]
        [InlineData("No%20Video%20Page", false, "<param name=\"playerID\" value=\"4001\" />")]
        [InlineData("No%20Playlist%20Page", false, "<param name=\"playerID\" value=\"4002\" />")]
        [InlineData("Select%20Page?sc_mode=edit", false, null)]
        [InlineData("Select%20Page?sc_mode=edit", true, "<span id=\"ctl01_lblSelect\">")]
        public void SublayoutOnAPageShowsThePlayerOfItsDatasourceOrAsksTheEditorToSelectOne(string page, bool signedIn, string expected)
        {
            // A fresh container for each case keeps sign-in cookies from one case out of the
            // others.
            var cookies = new CookieContainer();
            if (signedIn)
                host.SignIn(cookies);

            string html = host.Request("/Player%20Pages/" + page, cookies).Value;

            // Every page must include the video events script, and its src is written with an
            // unencoded space.
            Assert.Contains("<script type=\"text/javascript\" src=\"/sitecore modules/Web/Brightcove/Player/VideoEvents.js\"></script>", html);
            // When expected is null, the count of "<object" or "<span" matches must be zero.
            // Otherwise the escaped expected text must appear exactly once, so a player rendered
            // twice fails.
            Assert.Equal(expected == null ? 0 : 1, expected == null ? Regex.Matches(html, "<object|<span").Count : Regex.Matches(html, Regex.Escape(expected)).Count);
        }

        [Theory]
        [InlineData("4002", "opaque", 0, new long[] { 6001, 6002 }, "<param name=\"wmode\" value=\"Opaque\" />|<param name=\"@playlistCombo\" value=\"6001,6002\" />")]
        [InlineData("4002", null, 6001, new long[0], "<param name=\"wmode\" value=\"Window\" />|<param name=\"@videoList\" value=\"6001\" />")]
        [InlineData(null, null, 6001, new long[0], null)]
        public void PlayerControlRendersItsPlayerByItsPlaylists(string playerId, string wMode, long videoList, long[] combos, string expected)
        {
            // Runs in process after WebRoot.Use(), not through the web host.
            WebRoot.Use();
            // A videoList of 0 in the test data means none, and it is passed to the control as -1.
            var player = new VideoPlayer { ID = "vp", PlayerID = playerId, WMode = wMode, VideoList = videoList == 0 ? -1 : videoList, BackColor = "#FFFFFF" };
            // Each combo id is wrapped in a PlaylistCombo and added to the control's list.
            player.PlaylistCombos.AddRange(combos.Select(id => new PlaylistCombo(id)));
            var html = new StringWriter();

            player.RenderControl(new HtmlTextWriter(html));

            if (expected == null)
                Assert.Equal(string.Empty, html.ToString());
            else
                Assert.All(expected.Split('|'), parameter => Assert.Contains(parameter, html.ToString()));
        }

        [Fact]
        public void SearchTabFindsTheItemsBelowItsItemByTextAndTwoFieldPairsForASignedInUserOnly()
        {
            // Query string: the id has its braces encoded as %7B and %7D, followed by language,
            // version and database.
            string tab = Modules + "Shell/Brightcove/Media%20Folder/BrightcoveSearchTab.aspx?id=%7B5EA00000-0000-4000-8000-000000000001%7D&la=en&vs=1&db=master";
            // An anonymous request gets the sign-in page, which shows that the tab needs a
            // signed-in user.
            Assert.Contains("<title>Sign in</title>", host.Request(tab).Value);
            var cookies = new CookieContainer();
            host.SignIn(cookies);

            // Submit posts the fields by their control names, and btnSearch triggers the search.
            // The text "river" together with the two field name/value pairs should leave a single
            // hit.
            string page = host.Submit(tab, new Dictionary<string, string> { { "txtQuery", "river" }, { "txtFieldName1", "Economics" }, { "txtFieldValue1", "free" }, { "txtFieldName2", "Short Description" }, { "txtFieldValue2", "by night" }, { "btnSearch", "Search" } }, cookies).Value;

            Assert.Contains("<p>1 results in ", page);
            // The result link opens the Content Editor in the parent frame, with both id and fo
            // set to the found item.
            Assert.Contains("<li><a target=\"_parent\" href=\"/sitecore/shell/sitecore/content/Applications/Content Editor.aspx?id={5EA00000-0000-4000-8000-000000000013}&la=en&fo={5EA00000-0000-4000-8000-000000000013}\">4003 {5EA00000-0000-4000-8000-000000000013}</a></li>", page);
        }

        [Fact]
        public void IndexUtilityRebuildsTheChosenIndexesAsJobsAndSearchesWithItsFields()
        {
            string utility = Modules + "Shell/Brightcove/Media%20Folder/LuceneIndexUtility.aspx";
            // As with the search tab, an anonymous visitor gets the sign-in page.
            Assert.Contains("<title>Sign in</title>", host.Request(utility).Value);
            var cookies = new CookieContainer();
            // The author account that WebHost adds to web.config can sign in but still gets the
            // sign-in page, so this utility needs more than an ordinary signed-in user.
            host.SignIn(cookies, "sitecore\\author", "author");
            Assert.Contains("<title>Sign in</title>", host.Request(utility, cookies).Value);
            // Signs in again with SignIn's default credentials, using the same cookie container.
            host.SignIn(cookies);
            // Snapshot of the brightcove index files taken before the rebuild, used later to show
            // that rebuilding "content" leaves them unchanged.
            string[] brightcove = Directory.GetFiles(Path.Combine(host.Root, "App_Data", "indexes", "brightcove"));

            // Posts the checkbox at index 1, whose value is "content", together with the Rebuild
            // button; the returned form still lists content at that index.
            Assert.Contains("<label for=\"cblIndexes_1\">content</label>", host.Submit(utility, new Dictionary<string, string> { { "cblIndexes$1", "content" }, { "btnRebuild", "Rebuild" } }, cookies).Value);
            var pages = new Dictionary<string, string> { { "ddlIndexes", "content" }, { "ddlLanguages", "en" }, { "txtRoot", "{C2DA0000-0000-4000-8000-000000000040}" }, { "btnSearch", "Search" } };
            string found = null;
            // The rebuild runs as a job, so the search is polled every 200 ms for up to 20 seconds
            // until a list item appears. Each post gets a fresh copy of the fields. If time runs
            // out, found has no items and the assert below fails.
            for (var wait = Stopwatch.StartNew(); wait.ElapsedMilliseconds < 20000 && (found == null || !found.Contains("<li>")); Thread.Sleep(200))
                found = host.Submit(utility, new Dictionary<string, string>(pages), cookies).Value;
            // Takes the text between "<li>" and " {" in each hit and sorts it. The six names
            // expected include the Player Pages root itself.
            Assert.Equal(new[] { "No Playlist Page", "No Video Page", "Player Pages", "Playlist Page", "Select Page", "Video Page" }, Regex.Matches(found, "<li>(.*?) \\{").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(n => n));
            // The brightcove index must still have the same file names, in the same order.
            Assert.Equal(brightcove, Directory.GetFiles(Path.Combine(host.Root, "App_Data", "indexes", "brightcove")));

            // Searches the brightcove index, narrowed by root, template id, two field pairs and a
            // text query, mirroring the search tab test.
            string videos = host.Submit(utility, new Dictionary<string, string> { { "ddlIndexes", "brightcove" }, { "ddlLanguages", "en" }, { "txtRoot", "{5EA00000-0000-4000-8000-000000000001}" }, { "txtTemplates", "{5A2C6142-4BCE-4546-9392-64E25F0CE5CE}" }, { "txtFieldName1", "Economics" }, { "txtFieldValue1", "free" }, { "txtFieldName2", "Short Description" }, { "txtFieldValue2", "by night" }, { "txtQuery", "river" }, { "btnSearch", "Search" } }, cookies).Value;
            Assert.Contains("<p>1 results in ", videos);
            // Unlike the search tab, the utility lists each hit as plain text: name, id and
            // language.
            Assert.Contains("<li>4003 {5EA00000-0000-4000-8000-000000000013} en</li>", videos);
        }

        [Fact]
        public void TestingLayoutShowsTheFirstPlayerOfTheMediaLibraryWithItsFirstVideo()
        {
            string page = host.Request("/layouts/testing/Default.aspx").Value;

            Assert.Contains("<object id=\"vpPlayer\" class=\"BrightcoveExperience\"", page);
            // Each fragment is wrapped into a full param tag, for example <param name="width"
            // value="480" />.
            Assert.All(new[] { "playerID\" value=\"4001", "width\" value=\"480", "wmode\" value=\"Window", "@videoPlayer\" value=\"5001" }, parameter => Assert.Contains("<param name=\"" + parameter + "\" />", page));
        }

        /// <summary>The web host, with the player and search content of tests/Data, the index "brightcove" rebuilt by Host.exe and a second index, "content".</summary>
        public class WebHost : ContentSiloWebTests.WebHost
        {
            /// <summary>
            /// The base host calls this delegate with the site root to prepare the files it serves.
            /// </summary>
            public WebHost() : base(root =>
            {
                // Copies both content files from the repository's tests/Data/master into the
                // site's App_Data/items/master.
                foreach (string content in new[] { "PlayerContent.xml", "SearchContent.xml" })
                    File.Copy(Path.Combine(SearchTests.Repository, "tests", "Data", "master", content), Path.Combine(root, "App_Data", "items", "master", content));
                // Writes ContentIndex as an include config, which adds the second index.
                File.WriteAllText(Path.Combine(root, "App_Config", "Include", "Z.ContentIndex.config"), ContentIndex);
                // Adds the author user to the credentials in web.config by inserting it before the
                // closing tag; the index utility test signs in with it.
                File.WriteAllText(Path.Combine(root, "web.config"), File.ReadAllText(Path.Combine(root, "web.config")).Replace("</credentials>", "<user name=\"sitecore\\author\" password=\"author\" /></credentials>"));
                // Rebuilds the "brightcove" index by running the external host before any test
                // runs.
                SearchTests.RunHost(root, "rebuild", "brightcove");
            })
            {
            }

            /// <summary>
            /// Defines an index named "content" that crawls /sitecore/content of master with
            /// AdvancedDatabaseCrawler; it is added through the list:AddIndex hint.
            /// </summary>
            private const string ContentIndex = @"<configuration><sitecore><search><configuration><indexes hint=""list:AddIndex"">
  <index id=""content"" type=""Sitecore.Search.Index, Sitecore.Kernel""><Name>content</Name><locations hint=""list:AddCrawler"">
    <content type=""scSearchContrib.Crawler.Crawlers.AdvancedDatabaseCrawler, scSearchContrib""><Database>master</Database><Root>/sitecore/content</Root></content>
  </locations></index>
</indexes></configuration></search></sitecore></configuration>";
        }
    }
}
