using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Sitecore;
using Sitecore.Analytics;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Install.Framework;
using Sitecore.Jobs;
using Sitecore.Pipelines;
using Sitecore.Pipelines.RenderField;
using Sitecore.Security.Accounts;
using Sitecore.Shell.Controls.RichTextEditor;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Video.Brightcove.Analytics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Migration;
using Sitecore.Video.Brightcove.Player;
using Sitecore.Web.UI.Sheer;
using Sitecore.Web.UI.XmlControls;
using Telerik.Web.UI;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Sitecore.Video.Brightcove's player and editor side through its shipped include config and items, on the test content of tests/Data.</summary>
    public class BrightcoveEditorTests
    {
        /// <summary>
        /// Parent of the items that the tests add through Article; the rich-text test also finds
        /// "Player Link Page" under it.
        /// </summary>
        private const string Content = "/sitecore/content/Home/Player Content";
        /// <summary>
        /// Ends with '?', so every expected player URL is this prefix followed directly by its
        /// parameters.
        /// </summary>
        private const string PlayerPage = "/sitecore modules/Web/Brightcove/Player/Default.aspx?";
        private const string OldObject = "<object class=\"BrightcoveExperience\"><param name=\"width\" value=\"480\"><param name=\"height\" value=\"270\"><param name=\"playerID\" value=\"4001\"><param name=\"@videoPlayer\" value=\"5001\"></object>";

        public BrightcoveEditorTests()
        {
            WebRoot.Use();
            Context.SetActiveSite("shell");
            Context.User = User.FromName("sitecore\\admin", true);
            Context.ClientPage = new ClientPage { IsEvent = true };
        }

        /// <summary>
        /// Looked up by name on each access.
        /// </summary>
        private static Database Master
        {
            get { return Database.GetDatabase("master"); }
        }

        /// <summary>
        /// The embed code is encoded a second time inside the URL ("%3d" for '=', "%26" for
        /// '&amp;', "%23" for '#'). A database parameter is expected only when DatabaseName is set.
        /// The Embedded rows show that "master" gets the script include before the object tag,
        /// while "core" starts with the object tag.
        /// </summary>
        [Theory]
        [InlineData(VideoPlayerRenderType.Iframe, "master", "<iframe scrolling='no' width='485px' height='275px' style='padding:0; border:none' src='" + PlayerPage + "database=master&embedCode=ObjectTagId%3dp1%26BackgroundColor%3d%23FFFFFF%26Width%3d480%26Height%3d270%26PlayerId%3d4001%26AutoStart%3dfalse%26WMode%3dWindow%26VideoId%3d5001%26PlaylistId%3d0%26PlaylistType%3dNone'></iframe>")]
        [InlineData(VideoPlayerRenderType.UrlOnly, null, PlayerPage + "embedCode=ObjectTagId%3dp1%26BackgroundColor%3d%23FFFFFF%26Width%3d480%26Height%3d270%26PlayerId%3d4001%26AutoStart%3dfalse%26WMode%3dWindow%26VideoId%3d5001%26PlaylistId%3d0%26PlaylistType%3dNone")]
        [InlineData(VideoPlayerRenderType.Hyperlink, "web", "<a href=\"" + PlayerPage + "database=web&embedCode=ObjectTagId%3dp1%26BackgroundColor%3d%23FFFFFF%26Width%3d480%26Height%3d270%26PlayerId%3d4001%26AutoStart%3dfalse%26WMode%3dWindow%26VideoId%3d5001%26PlaylistId%3d0%26PlaylistType%3dNone\" rel=\"modal\" title=\"Watch\">Watch</a>")]
        [InlineData(VideoPlayerRenderType.Embedded, "master", "<script type=\"text/javascript\" src=\"https://sadmin.brightcove.com/js/BrightcoveExperiences.js\"></script><object id=\"p1\" class=\"BrightcoveExperience\"")]
        [InlineData(VideoPlayerRenderType.Embedded, "core", "<object id=\"p1\" class=\"BrightcoveExperience\"")]
        public void PlayerIsRenderedByItsRenderType(VideoPlayerRenderType renderType, string database, string expected)
        {
            // LinkText and LinkTagAttributes only show in the Hyperlink row, as the anchor's text,
            // title and rel="modal".
            var options = new VideoPlayerOptions { VideoPlayerRenderType = renderType, DatabaseName = database, ObjectTagId = "p1", BackgroundColor = "#FFFFFF", PlayerId = "4001", VideoId = 5001, Width = 480, Height = 270, LinkText = "Watch", LinkTagAttributes = new Dictionary<string, string> { { "rel", "modal" } } };

            // StartsWith, because the Embedded markup goes on past the expected prefix.
            Assert.StartsWith(expected, VideoPlayerManager.GetRenderedPlayer(options));
        }

        [Theory]
        [InlineData(PlayerPlaylistTypeOptions.None, "4001", "<param name=\"playerID\" value=\"4001\" />", "<param name=\"@videoPlayer\" value=\"5001\" />")]
        [InlineData(PlayerPlaylistTypeOptions.Tabbed, "AQ~~key", "<param name=\"playerKey\" value=\"AQ~~key\" />", "<param name=\"@playlistTabs\" value=\"6001,6002\" />")]
        [InlineData(PlayerPlaylistTypeOptions.ComboBox, "4002", "<param name=\"playerID\" value=\"4002\" />", "<param name=\"@playlistCombo\" value=\"6001,6002\" />")]
        [InlineData(PlayerPlaylistTypeOptions.VideoList, "4002", "<param name=\"playerID\" value=\"4002\" />", "<param name=\"@videoList\" value=\"6001\" />")]
        public void EmbeddedPlayerNamesItsPlayerAndContentByPlaylistTypeOverSecureConnections(PlayerPlaylistTypeOptions type, string playerId, string player, string content)
        {
            // Both VideoId and the playlist IDs are given, so each type must choose its own
            // content. None uses video 5001, Tabbed and ComboBox use the list "6001,6002", and
            // VideoList uses PlaylistId 6001 alone.
            var options = new VideoPlayerOptions { VideoPlayerRenderType = VideoPlayerRenderType.Embedded, PlaylistType = type, PlayerId = playerId, VideoId = 5001, PlaylistId = 6001, PlaylistIds = new List<long> { 6001, 6002 }, ObjectTagId = "p1", BackgroundColor = "#FFFFFF" };

            string markup = VideoPlayerManager.GetRenderedPlayer(options);

            Assert.Contains(player, markup);
            Assert.Contains(content, markup);
            Assert.Contains("<param name=\"secureConnections\" value=\"true\" />", markup);
            // Exactly one parameter whose name starts with '@' may appear, so the content of the
            // other playlist types is left out.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(markup, "<param name=\"@"));
        }

        /// <summary>
        /// The query is the dialog URL's; posted is one form value written as "name=value". The
        /// iframe size depends on the player: 4001 gives 485x275, 4002 gives 645x365 (Tabbed, with
        /// PlaylistIdsAsString), 4003 gives 405x305 (VideoList). A missing video, playlist or
        /// player gives an alert, and its empty end always matches.
        /// </summary>
        [Theory]
        [InlineData("video=5001&player=4001&wmode=opaque&bgcolor=%23000000&autostart=true", null, "eval: scCloseEmbed(\"<iframe scrolling='no' width='485px' height='275px' style='padding:0; border:none' src='" + PlayerPage + "embedCode=ObjectTagId%3d", "%26BackgroundColor%3d%23000000%26Width%3d480%26Height%3d270%26PlayerId%3d4001%26AutoStart%3dtrue%26WMode%3dOpaque%26VideoId%3d5001%26PlaylistId%3d0%26PlaylistType%3dNone'></iframe>\")")]
        [InlineData("player=4002&playlists=6001", null, "eval: scCloseEmbed(\"<iframe scrolling='no' width='645px' height='365px'", "%26PlayerId%3d4002%26AutoStart%3dfalse%26WMode%3dWindow%26VideoId%3d0%26PlaylistIdsAsString%3d6001%26PlaylistId%3d0%26PlaylistType%3dTabbed'></iframe>\")")]
        [InlineData("player=4003&playlists=6001", null, "eval: scCloseEmbed(\"<iframe scrolling='no' width='405px' height='305px'", "%26PlayerId%3d4003%26AutoStart%3dfalse%26WMode%3dWindow%26VideoId%3d0%26PlaylistId%3d6001%26PlaylistType%3dVideoList'></iframe>\")")]
        [InlineData("player=4001&mo=webedit", "VideoSilo_Value={C2DA0000-0000-4000-8000-000000000001}", "dialogvalue: \"<iframe", "</iframe>\"|closewindow: ")]
        [InlineData("player=4001", null, "alert: The selected player requires a video be selected.", "")]
        [InlineData("player=4002", "VideoSilo_Value={C2DA0000-0000-4000-8000-000000000001}", "alert: The selected player requires one playlist be selected.", "")]
        [InlineData("video=5001", null, "alert: Select a player.", "")]
        public void EmbedVideoDialogReturnsThePlayersMarkupOrAsksForWhatIsMissing(string query, string posted, string start, string end)
        {
            // The commands are joined with '|', so the webedit row can check both its dialogvalue
            // and its closewindow command in one string.
            string response = string.Join("|", Dialog("Brightcove.EmbedVideo", "http://127.0.0.1/sitecore/shell/default.aspx?" + query, "OK", posted));

            Assert.StartsWith(start, response);
            Assert.EndsWith(end, response);
        }

        [Theory]
        [InlineData("http://127.0.0.1/", "", "\" rel=\"prettyPhoto\" title=\"Click To Watch Lighthouse\">Click To Watch Lighthouse</a>\")")]
        [InlineData("http://WWW.example.com/", "&selectedText=%253Ca%2520href%253D%2522x%2522%253EOur%2520lighthouse%253C%252Fa%253E", "\" target=\"_blank\" title=\"Our lighthouse\">Our lighthouse</a>\")")]
        [InlineData("http://127.0.0.1/", "&selectedText=Watch%2520it", "\" rel=\"prettyPhoto\" title=\"Watch it\">Watch it</a>\")")]
        public void InsertVideoDialogReturnsLinkWithTheModalLinkSettingsOfTheHostAndTheSelectedText(string host, string selectedText, string end)
        {
            // The escaped quotes of the script argument are unescaped here, so the expected
            // strings can use plain quotes.
            string response = Dialog("Brightcove.InsertVideo", host + "sitecore/shell/default.aspx?video=5001&player=4001" + selectedText, "OK", null).Single().Replace("\\\"", "\"");

            Assert.StartsWith("eval: scCloseLink(\"<a href=\"" + PlayerPage + "embedCode=ObjectTagId%3d", response);
            // iframe, height and width sit outside the encoded embed code, as plain parameters of
            // the link.
            Assert.Contains("%26VideoId%3d5001%26PlaylistId%3d0%26PlaylistType%3dNone&iframe=true&height=295&width=505\"", response);
            Assert.EndsWith(end, response);
        }

        [Fact]
        public void CancelClosesTheDialogThroughTheEditor()
        {
            Assert.Equal(new[] { "eval: scCancel()" }, Dialog("Brightcove.EmbedVideo", "http://127.0.0.1/sitecore/shell/default.aspx?video=5001&player=4001", "Cancel", null));
        }

        /// <summary>
        /// scEditorTabs lists the open editor tabs, separated by '|'. If it is empty, the command
        /// opens the search tab with the item's ID (encoded, lower case), language en, version 1
        /// and database master. If the tab is already listed, the command only switches to it.
        /// </summary>
        [Theory]
        [InlineData("", "eval: scContent.showEditorTab('brightcove:SearchTab', 'Search Tab', '/sitecore/shell/themes/standard/BusinessV2/16x16/data_view.png', '/sitecore modules/Shell/Brightcove/Media Folder/BrightcoveSearchTab.aspx?id=%7bC2DA0000-0000-4000-8000-000000000001%7d&la=en&vs=1&db=master', 'SearchTab', true)")]
        [InlineData("ContentEditor|brightcove:SearchTab", "eval: scContent.onEditorTabClick(null, null, 'SearchTab')")]
        public void SearchTabCommandOpensTheTabOrSwitchesToIt(string openTabs, string expected)
        {
            // No HttpContext is set here, so WebUtil.GetFormValue reads this client request form;
            // that is how the command sees the open tabs.
            Context.ClientPage.ClientRequest.Form["scEditorTabs"] = openTabs;

            CommandManager.GetCommand("brightcove:SearchTab").Execute(new CommandContext(new[] { Master.GetItem("{C2DA0000-0000-4000-8000-000000000001}") }));

            Assert.Equal(expected, Context.ClientPage.ClientResponse.Commands.Single().ToString());
        }

        [Theory]
        [InlineData("brightcove:UpdateSource", false)]
        [InlineData("brightcove:UpdateSubitemsSource", true)]
        public void UpdateSourceCommandsMigrateTheItemOrItsSubtreeAndAreHiddenWhileMigrationIsOff(string name, bool deep)
        {
            // Both items hold the old object tag, and subpage is a child of page, so the deep
            // command can be told apart from the shallow one.
            Item page = Article(Master.GetItem(Content), OldObject);
            Item subpage = Article(page, OldObject);
            Command command = CommandManager.GetCommand(name);
            var context = new CommandContext(new[] { page });

            // The commands report Hidden while migration is off, but Execute still starts the job.
            Assert.Equal(CommandState.Hidden, command.QueryState(context));
            // A snapshot of the jobs taken before Execute, so that Except leaves only the job this
            // command started.
            Job[] before = JobManager.GetJobs();
            command.Execute(context);
            Job job = JobManager.GetJobs().Except(before).Single(j => j.Name == "Migration content format");
            // Polls every 20 ms with no time limit; a job that never finishes blocks the test.
            while (!job.IsDone)
                Thread.Sleep(20);

            // The item is read again from the database so that the job's writes are seen.
            Assert.StartsWith("<iframe width=\"480\" height=\"270\" scrolling=\"no\" src=\"" + PlayerPage + "embedCode=ObjectTagId%3d", Master.GetItem(page.ID)["Body"]);
            Assert.Equal(deep, Master.GetItem(subpage.ID)["Body"].StartsWith("<iframe"));
        }

        /// <summary>
        /// Expected values are regular expressions, because ObjectTagId is a new 36-character
        /// lowercase GUID each time. The second row shows that the old handler link keeps video,
        /// player and playlistType, drops autoplay and gets height 340 and width 585. A null
        /// expected means the body must stay exactly as it was.
        /// </summary>
        [Theory]
        [InlineData(OldObject, "^<iframe width=\"480\" height=\"270\" scrolling=\"no\" src=\"/sitecore modules/Web/Brightcove/Player/Default.aspx\\?embedCode=ObjectTagId%3d[0-9a-f-]{36}%26Width%3d480%26Height%3d270%26PlayerID%3d4001%26VideoId%3d5001\" style=\"padding: 0px; border: none;\"></iframe>$")]
        [InlineData("<p><a href=\"/BrightcoveVideo.ashx?video=5001&amp;player=4001&amp;iframe=true&amp;playlistType=Tabbed&amp;autoplay=1\">x</a></p>", "^<p><a href=\"/sitecore modules/Web/Brightcove/Player/Default.aspx\\?embedCode=ObjectTagId%3d[0-9a-f-]{36}%26VideoId%3d5001%26PlayerID%3d4001%26PlaylistType%3dTabbed&amp;height=340&amp;iframe=true&amp;width=585\">x</a></p>$")]
        [InlineData("<object class=\"other\"><param name=\"width\" value=\"480\"></object><a href=\"/x/BrightcoveVideo.ashx?video=1\">x</a>", null)]
        public void MigrationRewritesObjectTagsAndLinksOfTheOldPlayerOnly(string html, string expected)
        {
            Item page = Article(Master.GetItem(Content), html);

            MigrationManager.MigrateVideoSource(page, false);

            // With no expected pattern, the escaped body, anchored at both ends, must match the
            // whole migrated value.
            Assert.Matches(expected ?? "^" + System.Text.RegularExpressions.Regex.Escape(html) + "$", Master.GetItem(page.ID)["Body"]);
        }

        [Fact]
        public void TabsAllowOrDenyTheMigrationRoleByTheSettingAndButtonsGetTheirTooltip()
        {
            Database core = Database.GetDatabase("core");
            string[] tabs = { "{502494C4-7644-4300-A288-DD4EA2C704CA}", "{6013FF64-6704-4E4B-A7EC-4D2E4455C2A8}" };
            // The two tabs' rules share this prefix; only the last access right changes with the
            // setting.
            const string Rules = "Everyone|*|Any|DenyInheritance;sitecore\\Brightcove Migration|item:read|Any|";

            Assert.All(tabs, tab => Assert.Equal(Rules + "AllowAccess", core.GetItem(tab)["__Security"]));
            Assert.Equal("Migrate content format from verssion 1.x to 6.x for the specific Item", core.GetItem("{E3FFEF74-2676-4F42-B05B-73B2ED2910E2}")["Tooltip"]);
            // True denies the migration role access and false allows it again. The last call
            // restores the starting state for later tests.
            MigrationManager.UpdateBrightcoveTabsSecurity(true);
            Assert.All(tabs, tab => Assert.Equal(Rules + "DenyAccess", core.GetItem(tab)["__Security"]));
            MigrationManager.UpdateBrightcoveTabsSecurity(false);
            Assert.All(tabs, tab => Assert.Equal(Rules + "AllowAccess", core.GetItem(tab)["__Security"]));
        }

        /// <summary>
        /// The Body is rich text and gets database=master in its player link. The Link URL field of
        /// the other item is expected without a database parameter.
        /// </summary>
        [Theory]
        [InlineData("Player Link Page", "Body", "<p><a href=\"" + PlayerPage + "database=master&embedCode=VideoId%3d5001%26PlayerId%3d4001\">Lighthouse</a></p>")]
        [InlineData("{C2DA0000-0000-4000-8000-000000000001}", "Link URL", PlayerPage + "embedCode=VideoId%3d5001")]
        public void RenderedRichTextGetsTheDatabaseInPlayerLinks(string item, string field, string expected)
        {
            // The item argument is either an ID in braces or the name of an item under Content.
            var args = new RenderFieldArgs { Item = Master.GetItem(item.StartsWith("{") ? item : Content + "/" + item), FieldName = field };

            CorePipeline.Run("renderField", args);

            Assert.StartsWith(expected, args.Result.FirstPart);
        }

        [Theory]
        [InlineData("Brightcove Video Finished", "Finished")]
        [InlineData("Brightcove Video Paused", "Paused")]
        [InlineData("No Such Event", null)]
        public void VideoEventsAreRegisteredAsTheirGoalOrPageEvent(string name, string key)
        {
            // A value unique to this run, so the record can be found among events that earlier
            // runs wrote to the same store.
            string marker = Guid.NewGuid().ToString("N");

            VideoAnalyticsManager.TriggerEvent(new VideoPageEventData { VideoEvent = new Event(name), Data = marker, Key = key, Text = "Brightcove video" });
            // Submit writes the tracked events to App_Data/analytics.xml, which is read below.
            Tracker.Submit();

            string store = ConfigReader.MapPath("App_Data/analytics.xml");
            // A missing store counts as nothing registered, which is the expected result for an
            // unknown event name.
            XElement registered = File.Exists(store) ? XDocument.Load(store).Descendants("pageEvent").SingleOrDefault(e => (string)e.Attribute("data") == marker) : null;
            Assert.Equal(key == null ? null : name + "|" + key, registered == null ? null : registered.Attribute("name").Value + "|" + registered.Attribute("key").Value);
        }

        [Fact]
        public void PostStepNestsTheRoles()
        {
            // The true argument lets Activator use a non-public parameterless constructor.
            var postStep = (IPostStep)Activator.CreateInstance(Type.GetType("Sitecore.Video.Brightcove.Installer.PostStepActions, Sitecore.Video.Brightcove"), true);

            // Run twice: the member lists below must still hold each role once after a repeated
            // install.
            postStep.Run(null, new NameValueCollection());
            postStep.Run(null, new NameValueCollection());

            // The first 20 characters of each member name are cut off, so the expected lists hold
            // only the rest of each name.
            var roles = XDocument.Load(ConfigReader.MapPath("App_Data/roles/roles.xml")).Root.Elements("role").ToDictionary(r => (string)r.Attribute("name"), r => string.Join(",", r.Elements("member").Select(m => ((string)m.Attribute("name")).Substring(20))));
            Assert.Equal("Publishers,Administrators,Contributors", roles["sitecore\\Brightcove Membership"]);
            Assert.Equal("Administrators,Membership", roles["sitecore\\Brightcove Migration"]);
        }

        [Theory]
        [InlineData("Rich Text Brightcove", "<p>Coast</p><script type=\"text/javascript\">brightcove.createExperiences();</script>")]
        [InlineData("Rich Text Default", "<p>Coast</p>")]
        public void EditorKeepsScriptsOnlyWithTheModulesConfiguration(string profile, string expected)
        {
            var editor = new RadEditor { Content = Master.GetItem(Content + "/Player Link Page")["Summary"] };

            // The module's profile keeps the Summary's script element, while the default profile's
            // RemoveScripts filter strips it.
            EditorConfiguration.Create(Database.GetDatabase("core").GetItem("/sitecore/system/Settings/Html Editor Profiles/" + profile)).Apply(editor);

            Assert.Equal(expected, editor.Content);
        }

        private static string[] Dialog(string name, string url, string button, string posted)
        {
            // The URL is split at '?' into path and query, so the dialog reads its parameters
            // through WebUtil.GetQueryString.
            HttpContext.Current = new HttpContext(new HttpRequest(string.Empty, url.Split('?')[0], url.Split('?')[1]), new HttpResponse(TextWriter.Null));
            try
            {
                // A fresh ClientPage, so the returned commands are only this dialog's.
                ClientPage page = Context.ClientPage = new ClientPage();
                XmlControl control = ControlFactory.GetControl(name);
                control.Load();
                var values = new NameValueCollection();
                // The posted "name=value" pair becomes the one form value handed to the postback
                // together with the button.
                if (posted != null)
                    values[posted.Split('=')[0]] = posted.Split('=')[1];
                control.PostBack(values, button);
                return page.ClientResponse.Commands.Select(c => c.ToString()).ToArray();
            }
            finally
            {
                // Cleared so that later code falls back to the client page's request again.
                HttpContext.Current = null;
            }
        }

        private static Item Article(Item parent, string body)
        {
            // A new short ID in the name keeps every article unique across tests and runs; the
            // template is the article template of the test data.
            Item article = parent.Add("Article " + ID.NewID.ToShortID(), new TemplateID(new ID("{C2DA0000-0000-4000-8000-000000000011}")));
            article.Editing.BeginEdit();
            article["Body"] = body;
            article.Editing.EndEdit();
            return article;
        }

        /// <summary>
        /// Lets a test make a VideoEvent with any description, including one that no goal or page
        /// event has.
        /// </summary>
        private class Event : VideoEvent
        {
            public Event(string description) : base(description)
            {
            }
        }
    }
}
