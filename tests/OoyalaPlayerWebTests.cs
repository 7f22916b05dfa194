/*
 * Drives the module's web pages and handlers over HTTP on the host that Site builds, then checks
 * the results three ways: in response bodies, in the item XML the host keeps (site.Items), and
 * directly on the video service through a MediaManager bound to the test server's account. The
 * helpers build the requests: Upload opens the form and then posts a file to the handler, Handler
 * reads the handler's JSON answer, and Record sends a player event and returns only the page
 * events that request appended to App_Data/analytics.xml. Tests that depend on a session pass one
 * CookieContainer to every request, so a page visit and a later event share that session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Sitecore.Ooyala's pages and handlers on the web host against the replacement API: the upload form
    /// and OoyalaHttpHandler, the preview tabs, the player page, the player sublayout on pages and
    /// PlayerRecording.ashx, over the content of Site (an account of the test server, its assets, pages).
    /// </summary>
    [Collection("Ooyala API")]
    public class OoyalaPlayerWebTests : IClassFixture<OoyalaPlayerWebTests.Site>
    {
        /// <summary>
        /// Spaces in the folder names are escaped as %20 because these strings are joined straight
        /// into request URLs.
        /// </summary>
        private const string Web = "/sitecore%20modules/Web/Ooyala/Sitecore.Ooyala/";
        private const string Shell = "/sitecore%20modules/shell/Ooyala/";
        /// <summary>
        /// Same id as the Player Account item in Content, so the upload form and handler resolve
        /// the account that holds the API key and secret.
        /// </summary>
        private const string Account = "00700003-0000-4000-8000-0000000000a0";
        private readonly Site site;
        private readonly MediaManager service;

        public OoyalaPlayerWebTests(OoyalaServer server, Site site)
        {
            this.site = site;
            // A separate client on the test server's account lets the tests check what reached the
            // service, not just what the pages reported.
            service = new MediaManager { Account = server.Account };
        }

        [Fact]
        public void UploadFormSendsTheFileAndTheHandlerFollowsItUntilTheItemHasTheVideo()
        {
            // 1,500,000 bytes stays under the 2,000,000 limit that both the form and the host's
            // web.config set.
            JObject sent = Upload("{00700003-0000-4000-8000-0000000000A4}", 1500000);
            JObject status = sent;
            // Polls the status query until Status reaches 100, or gives up after 100 polls (about
            // 5 seconds of sleeping); the asserts below then report a timeout as a Status other
            // than 100.
            for (int i = 0; i < 100 && (int)status["Status"] < 100; i++)
            {
                Thread.Sleep(50);
                status = Handler(2, "{00700003-0000-4000-8000-0000000000A4}");
            }

            Assert.Equal(1, (int)sent["Status"]);
            Assert.Equal(100, (int)status["Status"]);
            XElement video = site.Items().Single(e => (string)e.Attribute("id") == "{00700003-0000-4000-8000-0000000000A4}");
            Assert.Equal((string)sent["Embed"], Field(video, "Embed"));
            // The name comes from videoName in the handler request, not from the form's name=Clip.
            // The item started with the id-addressed field set to 1, and the expected empty third
            // part means Field finds it empty or absent after the upload.
            Assert.Equal("Uploaded clip|uploading|", Field(video, "Name") + "|" + Field(video, "Status") + "|" + Field(video, "{5C1A0003-0000-4000-8000-000000000105}"));
            Assert.Contains(service.GetAllMedia(), m => m.EmbedCode == (string)sent["Embed"]);
            // Removes the uploaded media from the test server's account once it has been found
            // there.
            service.Delete((string)sent["Embed"]);
        }

        [Fact]
        public void UploadIsCancelledClosedOrRefusedWhenTooLarge()
        {
            JObject cancelled = Upload("{00700003-0000-4000-8000-0000000000A5}", 1500000);
            // Type 3 is sent for an item whose upload has already started; its answer is the body
            // "1".
            Assert.Equal("1", site.Request(Shell + "OoyalaHttpHandler.ashx?type=3&videoId={00700003-0000-4000-8000-0000000000A5}").Value);
            // Only the form is opened for A6, and no file is sent before type 4 is requested.
            site.Request(Shell + "UploadVideo.aspx?accId=" + Account + "&videoId={00700003-0000-4000-8000-0000000000A6}");
            Assert.Equal("1", site.Request(Shell + "OoyalaHttpHandler.ashx?type=4&videoId={00700003-0000-4000-8000-0000000000A6}").Value);
            JObject tooLarge = Upload("{00700003-0000-4000-8000-0000000000A7}", 2500000);

            Assert.DoesNotContain(service.GetAllMedia(), m => m.EmbedCode == (string)cancelled["Embed"]);
            // After type 4, the item that only had its form opened no longer exists in the
            // content.
            Assert.DoesNotContain(site.Items(), e => (string)e.Attribute("id") == "{00700003-0000-4000-8000-0000000000A6}");
            // The status query runs twice, once for each part; both parts come from an item with
            // no upload under way.
            Assert.Equal("1|Error: Cannot get an uploading process status", Handler(2, "{00700003-0000-4000-8000-0000000000A6}")["Failed"] + "|" + Handler(2, "{00700003-0000-4000-8000-0000000000A6}")["Message"]);
            // 2,500,000 bytes exceeds the 2,000,000 maxFileSize the form was opened with; the
            // answer echoes the size that was sent.
            Assert.Equal("2|2|2500000", tooLarge["Status"] + "|" + tooLarge["MaxSizeIs"] + "|" + tooLarge["Size"]);
        }

        [Fact]
        public void PreviewImagesTabListsTheServicesImagesAndSavesThePrimaryOne()
        {
            string url = Web + "EditorTabs/PreviewImages.aspx?id=%7B00700003-0000-4000-8000-0000000000A2%7D";
            string tab = site.Get(url);
            // Posts the tab's form with the 30000 image chosen and the Save button named, as a
            // browser would submit it.
            string saved = site.Submit(url, new Dictionary<string, string> { { "SelectedImageTimeBox", "30000" }, { "SaveButton", "Save" } }).Value;
            // Makes the 5000 generated image primary on the service after the tab saved 30000; the
            // asserts below read only the two responses and the item.
            service.SelectPrimaryPreviewImage("video-goal", PrimaryPreviewImage.ImageType.generated, 5000);

            // Each listed image's element id carries its time in milliseconds, so 30000 in the
            // submitted box refers to previewimg_30000.
            Assert.Contains("<li title=''><img id='previewimg_5000' src='http://127.0.0.1:8099/images/goal-5.jpg'/></li><li title=''><img id='previewimg_30000' src='http://127.0.0.1:8099/images/goal-30.jpg'/></li>", tab);
            Assert.Contains("<img id=\"SelectedPreviewImg\" src=\"http://127.0.0.1:8099/images/goal-30.jpg\"", saved);
            // The save also writes the chosen image's address into the item, replacing the value
            // it had in Content.
            Assert.Equal("http://127.0.0.1:8099/images/goal-30.jpg", Field(site.Items().Single(e => (string)e.Attribute("id") == "{00700003-0000-4000-8000-0000000000A2}"), "Preview Image Url"));
        }

        [Fact]
        public void PreviewVideoTabShowsThePlayerOfTheItem()
        {
            // The video tab for the channel item renders the player script at 500x300 with the
            // item's Embed value.
            Assert.Contains("<div id=\"VideoContainer\"><script type='text/javascript' src='http://player.ooyala.com/player.js?width=500&height=300&embedCode=channel-highlights'></script></div>", site.Get(Web + "EditorTabs/PreviewVideo.aspx?id=%7B00700003-0000-4000-8000-0000000000A3%7D"));
        }

        [Fact]
        public void PlayerPageShowsThePlayerOfTheEmbedCodeInASession()
        {
            // Captures the cookies the page sets so the session cookie can be counted afterwards.
            var cookies = new CookieContainer();

            string page = site.Request(Web + "Layouts/OoyalaVideoPlayer/Default.aspx?height=270&width=480&embedCode=video-goal", cookies).Value;

            Assert.Contains("<script type=\"text/javascript\" src=\"http://player.ooyala.com/player.js?callback=receiveOoyalaEvent&amp;width=480&amp;height=270&amp;embedCode=video-goal\"></script>", page);
            Assert.Contains("<input type=\"hidden\" id=\"RTEInfoHiddenField\" name=\"RTEInfoHiddenField\" />", page);
            // Exactly one session cookie must be issued, which shows the page runs inside a
            // session.
            Assert.Single(cookies.GetCookies(new Uri(site.BaseUrl)).Cast<Cookie>(), c => c.Name == "ASP.NET_SessionId");
        }

        [Theory]
        [InlineData("Video%20Page", false, "<td id=\"ctl01_PlayerForm\"><script src='http://player.ooyala.com/player.js?callback=receiveOoyalaEvent&amp;width=600&amp;height=500&amp;embedCode=video-goal'></script></td>")]
        [InlineData("Channel%20Page", false, "<td id=\"ctl01_PlayerForm\"><script src='http://player.ooyala.com/player.js?callback=receiveOoyalaEvent&amp;width=320&amp;height=180&amp;embedCode=channel-highlights'></script></td>")]
        [InlineData("Video%20Page?sc_mode=edit", true, "<img src='http://127.0.0.1/goal.jpg' style='width: 600px; height: 500px; overflow: auto;'></img>")]
        [InlineData("Channel%20Page?sc_debug=1", true, "font-family: Franklin Gothic Medium; padding: 7px;'>Channel: Highlights</div>")]
        [InlineData("Video%20Page?sc_mode=edit", false, "embedCode=video-goal'></script>")]
        public void SublayoutShowsThePlayerOfItsDatasourceOrItsPlaceholderOutsideNormalMode(string page, bool signedIn, string expected)
        {
            // Anonymous cases use an empty container, so the same URL can be compared signed in
            // and not signed in.
            var cookies = new CookieContainer();
            if (signedIn)
                site.SignIn(cookies);

            // Video Page has no rendering parameters and gets 600x500. Channel Page's s:par gives
            // 320x180. Signed in, edit mode shows the item's preview image instead of the player,
            // and debug mode shows the channel label. Anonymous, sc_mode=edit still renders the
            // player.
            Assert.Contains(expected, site.Request("/Ooyala%20Pages/" + page, cookies).Value);
        }

        [Theory]
        [InlineData("Video%20Page", "PlayComplete&video=video-goal", 200, "Play completed|[OOYALA] Play completed for: Cup final goal|{00700003-0000-4000-8000-0000000000A8}")]
        [InlineData("Video%20Page", "PlayheadTimeChanged&video=video-goal&playheadTime=12", 200, "Playhead time changed|[OOYALA] Playhead time changed to 12 for: Cup final goal|{00700003-0000-4000-8000-0000000000A8}")]
        [InlineData("Video%20Page", "PlaybackAborted&video=video-goal&playheadTime=12", 200, null)]
        [InlineData("Video%20Page?sc_mode=edit", "PlayComplete&video=video-goal", 200, null)]
        [InlineData("Video%20Page", "PlayComplete&video=unknown", 500, null)]
        [InlineData("Channel%20Page", "PlayComplete&video=channel-highlights", 200, null)]
        [InlineData("Channel%20Page", "TheWholeVideoWasPlayed&video=channel-highlights", 200, null)]
        [InlineData("Video%20Page", "ProccessPlayheadTimeChanged&video=video-goal", 200, null)]
        public void PlayerRecordingRegistersTheVideosTriggeredEventsOnThePageOfThePlayer(string page, string query, int status, string expected)
        {
            var cookies = new CookieContainer();
            // Signing in and then visiting the page in the same container ties the later event to
            // that page's session.
            site.SignIn(cookies);
            site.Request("/Ooyala%20Pages/" + page, cookies);

            string[] recorded = Record(cookies, "eventName=" + query, status);

            // A null expectation means the request registers no page event. Among the cases:
            // aborted playback, edit mode, the channel, a playhead event without a time, and an
            // unknown video, which must also answer 500.
            Assert.Equal(expected == null ? new string[0] : new[] { expected }, recorded);
        }

        [Theory]
        [InlineData("9.6/61 10.4/61 10/61", "The video was played to a certain point in time|[OOYALA] The video 'Cup final goal' was played to 10 s.")]
        [InlineData("29.8/60 31/60 30/60", "A certain percentage of the video was played|[OOYALA] 50% of the video 'Cup final goal' was played.")]
        [InlineData("25/60 31/61 45/60", "A certain percentage of the video was played|[OOYALA] 50% of the video 'Cup final goal' was played.")]
        [InlineData("11/61 29/60", "")]
        public void PlayheadGoalsAreReachedAtTheirSecondOrOnceTheirPercentageIsPassedOncePerSession(string playheads, string expected)
        {
            // Two fresh containers give two sessions; each must register the goal exactly once, so
            // a goal reached in one session does not block it in the next.
            foreach (var cookies in new[] { new CookieContainer(), new CookieContainer() })
            {
                site.Request(Web + "Layouts/OoyalaVideoPlayer/Default.aspx?embedCode=video-goal", cookies);

                // Each space-separated pair is playhead/total seconds. For "9.6/61 10.4/61 10/61"
                // three events are sent and only one record is expected across them. In "25/60
                // 31/61 45/60", 31 of 61 passes half first and 45 of 60 adds nothing. In "11/61
                // 29/60" neither case is met.
                string[] recorded = playheads.Split(' ').SelectMany(p => Record(cookies, "eventName=ProccessPlayheadTimeChanged&video=video-goal&playheadTime=" + p.Split('/')[0] + "&totalTime=" + p.Split('/')[1], 200)).ToArray();

                Assert.Equal(expected.Length == 0 ? new string[0] : new[] { expected + "|{00000000-0000-0000-0000-000000000000}" }, recorded);
            }
        }

        /// <summary>Sends an event to PlayerRecording.ashx; the page events that it registered: name|text|page item.</summary>
        private string[] Record(CookieContainer cookies, string query, int status)
        {
            // Counting first and skipping that many afterwards isolates this request's events,
            // provided the store only appends.
            int before = Recorded().Count();
            // Key holds the HTTP status of the response and is asserted before any events are
            // read.
            Assert.Equal(status, site.Request(Web + "Analytics/PlayerRecording.ashx?" + query, cookies).Key);
            // Each event is paired with the item attribute of its parent element, which identifies
            // the page the event was registered on.
            return Recorded().Skip(before).Select(e => e.Attribute("name").Value + "|" + e.Attribute("text").Value + "|" + e.Parent.Attribute("item").Value).ToArray();
        }

        private IEnumerable<XElement> Recorded()
        {
            string store = Path.Combine(site.Root, "App_Data", "analytics.xml");
            // Before any event is recorded the store may not exist yet; an empty sequence then
            // makes the first count 0.
            return File.Exists(store) ? XDocument.Load(store).Descendants("pageEvent") : Enumerable.Empty<XElement>();
        }

        /// <summary>The upload form for a video item, then the file sent to the handler (type 1); its answer.</summary>
        private JObject Upload(string videoId, int size)
        {
            // The form is opened with maxFileSize=2000000 before the file is posted; the size
            // check on the handler's answer reflects this limit.
            site.Request(Shell + "UploadVideo.aspx?accId=" + Account + "&videoId=" + videoId + "&name=Clip&maxFileSize=2000000&type=0");
            string file = Path.Combine(site.Root, "clip.mp4");
            // A zeroed file of the requested size is enough, since the tests only check how size
            // is handled and that the upload completes.
            File.WriteAllBytes(file, new byte[size]);
            using (var client = new WebClient())
                return JObject.Parse(System.Text.Encoding.UTF8.GetString(client.UploadFile(site.BaseUrl + Shell + "OoyalaHttpHandler.ashx?type=1&videoID=" + videoId + "&accountID=" + Account + "&videoName=Uploaded%20clip&videoDescription=", file)));
        }

        private JObject Handler(int type, string videoId)
        {
            return JObject.Parse(site.Request(Shell + "OoyalaHttpHandler.ashx?type=" + type + "&videoId=" + videoId).Value);
        }

        private static string Field(XElement item, string name)
        {
            // Matches by name or by id, since Content addresses one field by id. SingleOrDefault
            // throws if two fields match, and the method returns an empty string when none match.
            XElement field = item.Elements("field").SingleOrDefault(f => (string)f.Attribute("name") == name || (string)f.Attribute("id") == name);
            return field == null ? string.Empty : field.Value;
        }

        /// <summary>
        /// The web host with the tests' Ooyala config (the test server's address), uploads of at most
        /// 2,000,000 bytes, and an account of the test server: a live video with analytics and a preview
        /// image, a channel, videos to upload, and pages that place the player sublayout.
        /// </summary>
        public class Site : ContentSiloWebTests.WebHost
        {
            public Site() : base(root =>
            {
                string config = Path.Combine("App_Config", "Include", "Sitecore.Ooyala.config");
                // Copies the module's config from the installed web root named by
                // SITECORE_WEBROOT, overwriting any copy already under this host's root.
                File.Copy(Path.Combine(Environment.GetEnvironmentVariable("SITECORE_WEBROOT"), config), Path.Combine(root, config), true);
                // The replacement only takes effect if web.config contains exactly this attribute
                // text. It lowers the request limit to 2,000,000 bytes so the 2,500,000 upload is
                // refused.
                File.WriteAllText(Path.Combine(root, "web.config"), File.ReadAllText(Path.Combine(root, "web.config")).Replace("maxAllowedContentLength=\"104857600\"", "maxAllowedContentLength=\"2000000\""));
                // The placeholders are case-sensitive, so the field names "API Key" and "API
                // Secret" are left unchanged and only the field values are replaced.
                File.WriteAllText(Path.Combine(root, "App_Data", "items", "master", "ooyala-web.xml"), Content.Replace("KEY", OoyalaServer.Key).Replace("SECRET", OoyalaServer.Secret));
            })
            {
            }

            /// <summary>
            /// Item A0 is the account that Account names. A2 and A3 are the live video and the
            /// channel that the pages render. A4 to A7 are the upload targets, and A8 and A9 place
            /// the player sublayout on the "main" placeholder, with A2 and A3 as their datasources.
            /// </summary>
            private const string Content = @"<items>
  <item id=""{00700003-0000-4000-8000-0000000000A0}"" name=""Player Account"" template=""{C4F77C63-059A-41A0-862C-FA29B8DA262E}"" parent=""{3D6658D8-A0BF-4E75-B3E2-D050FABCF4E1}"">
    <field name=""API Key"">KEY</field><field name=""API Secret"">SECRET</field>
    <item id=""{00700003-0000-4000-8000-0000000000A1}"" name=""Media Content"" template=""{258771BF-DA1B-4901-BC37-E5FB1974DAC7}"">
      <item id=""{00700003-0000-4000-8000-0000000000A2}"" name=""Cup final goal"" template=""{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}"">
        <field name=""Embed"">video-goal</field><field name=""Name"">Cup final goal</field><field name=""Status"">live</field>
        <field name=""Preview Image Url"">http://127.0.0.1/goal.jpg</field>
        <field name=""Trigger Events"">{00700003-0000-4000-8000-000000000008}|{00700003-0000-4000-8000-000000000009}</field>
        <field name=""Trigger Goals"">{00700003-0000-4000-8000-00000000000B}|{00700003-0000-4000-8000-00000000000C}|{00700003-0000-4000-8000-00000000000D}</field>
      </item>
      <item id=""{00700003-0000-4000-8000-0000000000A3}"" name=""Highlights"" template=""{C65C1931-8EA9-413A-A613-5FF7F4E669EB}"">
        <field name=""Embed"">channel-highlights</field><field name=""Name"">Highlights</field><field name=""Status"">live</field>
      </item>
      <item id=""{00700003-0000-4000-8000-0000000000A4}"" name=""To upload"" template=""{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}""><field id=""{5C1A0003-0000-4000-8000-000000000105}"">1</field></item>
      <item id=""{00700003-0000-4000-8000-0000000000A5}"" name=""To cancel"" template=""{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}"" />
      <item id=""{00700003-0000-4000-8000-0000000000A6}"" name=""To close"" template=""{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}"" />
      <item id=""{00700003-0000-4000-8000-0000000000A7}"" name=""Too large"" template=""{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}"" />
    </item>
  </item>
  <item id=""{00700003-0000-4000-8000-0000000000AA}"" name=""Ooyala Pages"" template=""{5C1A0002-0000-4000-8000-000000000005}"" parent=""{5C1A0001-0000-4000-8000-000000000007}"">
    <item id=""{00700003-0000-4000-8000-0000000000A8}"" name=""Video Page"" template=""{5C1A0002-0000-4000-8000-000000000005}"">
      <field name=""__Renderings""><![CDATA[<r xmlns:p=""p"" xmlns:s=""s""><d id=""{5C1A0001-0000-4000-8000-00000000A002}""><r uid=""{00700003-0000-4000-8000-0000000000B1}"" s:id=""{3566D48A-EC0C-491C-A36F-A210A5C48D75}"" s:ds=""{00700003-0000-4000-8000-0000000000A2}"" s:ph=""main"" /></d></r>]]></field>
    </item>
    <item id=""{00700003-0000-4000-8000-0000000000A9}"" name=""Channel Page"" template=""{5C1A0002-0000-4000-8000-000000000005}"">
      <field name=""__Renderings""><![CDATA[<r xmlns:p=""p"" xmlns:s=""s""><d id=""{5C1A0001-0000-4000-8000-00000000A002}""><r uid=""{00700003-0000-4000-8000-0000000000B2}"" s:id=""{3566D48A-EC0C-491C-A36F-A210A5C48D75}"" s:ds=""{00700003-0000-4000-8000-0000000000A3}"" s:par=""Width=320&amp;Height=180"" s:ph=""main"" /></d></r>]]></field>
    </item>
  </item>
</items>";
        }
    }
}
