/*
 * Checks that the Brightcove and Ooyala migration managers rewrite old player embeds, related-item
 * links and renderings of master items. Migrations run in one of two ways: through the registered
 * command, which starts a background job that RunCommand waits for, or by calling Migrate directly
 * on a page that NewPage has just created. Each test then reads the item back from Master and
 * compares its Text, Related or __Renderings field with the new player URLs, ids and rendering
 * parameters it expects. The second class sends player events to the shared web host and reads the
 * page events written to App_Data/analytics.xml.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Sitecore;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Jobs;
using Sitecore.Security.Accounts;
using Sitecore.Shell.Framework.Commands;
using Xunit;
using BrightcoveMigration = Sitecore.MediaFramework.Brightcove.Migration.MigrationManager;
using OoyalaMigration = Sitecore.MediaFramework.Ooyala.Migration.MigrationManager;

namespace Backend.Tests
{
    /// <summary>Sitecore.MediaFramework.Brightcove.Migration and Sitecore.MediaFramework.Ooyala.Migration migrate the old video content of tests/Data through their shipped commands.</summary>
    public class MediaFrameworkMigrationTests
    {
        /// <summary>
        /// URL prefix of the new player. Expected values append a percent-encoded item id and then
        /// parameters joined by "&amp;amp;".
        /// </summary>
        private const string NewPlayer = "/sitecore modules/Web/MediaFramework/Player.aspx?ItemId=";
        /// <summary>
        /// Old Brightcove player prefix. An embed that appears in the expected text in this form
        /// was left unmigrated.
        /// </summary>
        private const string OldBrightcove = "/sitecore modules/Web/Brightcove/Player/Default.aspx?embedCode=";
        /// <summary>
        /// Old Ooyala player prefix, kept character for character when an embed is not migrated.
        /// </summary>
        private const string OldOoyala = "/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets the web root, the shell
        /// site and an authenticated sitecore\admin as the context user.
        /// </summary>
        public MediaFrameworkMigrationTests()
        {
            WebRoot.Use();
            Context.SetActiveSite("shell");
            Context.User = User.FromName("sitecore\\admin", true);
        }

        private static Database Master
        {
            get { return Database.GetDatabase("master"); }
        }

        /// <summary>
        /// Formats a GUID string from a prefix and a number padded to twelve digits. For example,
        /// Id("0D1D0000", 301) gives "{0D1D0000-0000-4000-8000-000000000301}".
        /// </summary>
        private static string Id(string prefix, int n)
        {
            return "{" + prefix + "-0000-4000-8000-" + n.ToString("D12") + "}";
        }

        [Fact]
        public void MigrateBrightcoveDeepRewritesPlayersLinksAndRenderingsOfTheSubtree()
        {
            // Passing "true" as the deep parameter makes the command migrate the page and its
            // descendants. The job is returned so its processed count can be checked.
            Job job = RunCommand("mediaframework:migratebrightcove", Id("0D1D0000", 301), "true");

            Item page = Master.GetItem(Id("0D1D0000", 301));
            string video = Id("3FE10010", 3), playlist = Id("3FE10010", 5), player = Id("3FE10010", 7);
            // New player parameters come in the order PlayerId, Width, Height, with the id's
            // braces encoded and "&amp;" as the separator.
            string properties = "&amp;PlayerId=" + Encode(player) + "&amp;Width=400&amp;Height=300";
            Assert.Contains("<iframe src=\"" + NewPlayer + Encode(video) + properties + "\" width=\"400\" height=\"300\" frameborder=\"0\" scrolling=\"no\"></iframe>", page["Text"]);
            Assert.Contains("<a href=\"" + NewPlayer + Encode(playlist) + properties + "\">Watch the playlist</a>", page["Text"]);
            // This old embed's video is not matched, so it must stay in its old form beside the
            // migrated ones.
            Assert.Contains(OldBrightcove + "Width%3d400%26Height%3d300%26PlayerId%3d3001%26VideoId%3d9999", page["Text"]);
            // Related keeps its pipe-separated list, with each old id replaced by its new one.
            Assert.Equal(video + "|" + player + "|" + player, page["Related"]);
            // The migrated rendering gets the new video as datasource, the rendering id shown
            // here, and PlayerId, Width and Height placed before the autoplay=1 it already had.
            Assert.Contains("s:ds=\"" + video + "\" s:id=\"{E393D906-954F-4442-A302-8029ED7A8EB0}\" s:par=\"PlayerId=" + Encode(player) + "&amp;Width=400&amp;Height=300&amp;autoplay=1\"", page["__Renderings"]);
            Item subpage = Master.GetItem(Id("0D1D0000", 302));
            Assert.Contains(NewPlayer + Encode(video) + "&amp;PlayerId=" + Encode(player) + "&amp;Width=320&amp;Height=180", subpage["Text"]);
            // An id stored in short form (no braces or dashes) is written back in short form.
            Assert.Equal(new ID(playlist).ToShortID().ToString(), subpage["Related"]);
            // The job's Processed counter has to reach exactly three for this subtree.
            Assert.Equal(3, job.Status.Processed);
        }

        [Fact]
        public void MigrateOoyalaRewritesPlayersLinksAndRenderingsOfTheItemThenDeepOfItsSubtree()
        {
            // A null deep parameter leaves "deep" unset, so only item 311 is migrated on this run.
            RunCommand("mediaframework:migrateooyala", Id("0D1D0000", 311), null);

            Item page = Master.GetItem(Id("0D1D0000", 311));
            string video = Id("3FE10011", 3), player = Id("3FE10011", 7);
            // Ooyala URLs carry a Template parameter between the item id and PlayerId.
            Assert.Contains(NewPlayer + Encode(video) + "&amp;Template=" + Encode("{3FE10002-0000-4000-8000-000000000013}") + "&amp;PlayerId=" + Encode(player) + "&amp;Width=640&amp;Height=360\"", page["Text"]);
            Assert.Contains(OldOoyala + "height=210&width=275&embedCode=unknown-code", page["Text"]);
            Assert.Equal(video + "|" + player + "|" + Id("3FE10011", 9), page["Related"]);
            Assert.Contains("s:ds=\"" + video + "\" s:id=\"{E393D906-954F-4442-A302-8029ED7A8EB0}\" s:par=\"PlayerId=" + Encode(player) + "&amp;Width=400&amp;Height=300&amp;autoplay=1\"", page["__Renderings"]);
            // The child still holds its old id, which shows that the first run did not go deep.
            Assert.Equal(Id("0D1D0000", 112), Master.GetItem(Id("0D1D0000", 312))["Related"]);

            // The same command with deep="true" now reaches the child, whose Related field changes
            // to the new channel id.
            RunCommand("mediaframework:migrateooyala", Id("0D1D0000", 311), "true");

            Assert.Equal(Id("3FE10011", 5), Master.GetItem(Id("0D1D0000", 312))["Related"]);
        }

        [Fact]
        public void OoyalaRenderingWhoseNewMediaHasNoPlayerIsLeftAndTheNextOneMigrates()
        {
            // The channel is the new item that old datasource 112 maps to (see the Related checks
            // in the test above).
            Item page = NewPage(string.Empty, string.Empty), channel = Master.GetItem(Id("3FE10011", 5));
            string old = "\" s:id=\"{3566D48A-EC0C-491C-A36F-A210A5C48D75}\" s:ph=\"main\" s:par=\"Width=";
            // Builds two old renderings: the first has datasource 112, which maps to the channel,
            // and the second has datasource 111, which maps to the video.
            using (new EditContext(page))
                page["__Renderings"] = "<r xmlns:p=\"p\" xmlns:s=\"s\"><d id=\"{5C1A0001-0000-4000-8000-00000000A002}\" l=\"" + Id("0D1D0000", 200) + "\"><r uid=\"" + Id("0D1D0000", 221) + "\" s:ds=\"" + Id("0D1D0000", 112) +
                    old + "320&amp;Height=180\" /><r uid=\"" + Id("0D1D0000", 222) + "\" s:ds=\"" + Id("0D1D0000", 111) + old + "400&amp;Height=300\" /></d></r>";
            // The channel's Player value is saved first so it can be put back later. Other tests
            // expect the channel to have a player.
            string player = channel["Player"];
            using (new EditContext(channel))
                channel["Player"] = string.Empty;
            // The finally block restores Player even when Migrate throws, so the shared channel is
            // not left without a player.
            try
            {
                OoyalaMigration.Instance.Migrate(page, false);
            }
            finally
            {
                using (new EditContext(channel))
                    channel["Player"] = player;
            }

            // Reads the item again from Master so the assertions see what was stored, not the
            // in-memory page.
            string renderings = Master.GetItem(page.ID)["__Renderings"];
            // The first rendering keeps its old rendering id and parameters because its new media
            // has no player. The second is still migrated.
            Assert.Contains("s:id=\"{3566D48A-EC0C-491C-A36F-A210A5C48D75}\" s:ph=\"main\" s:par=\"Width=320&amp;Height=180\"", renderings);
            Assert.Contains("s:ds=\"" + Id("3FE10011", 3) + "\" s:id=\"{E393D906-954F-4442-A302-8029ED7A8EB0}\" s:ph=\"main\" s:par=\"PlayerId=" + Encode(Id("3FE10011", 7)) + "&amp;Width=400&amp;Height=300\"", renderings);
        }

        [Theory]
        [InlineData("<iframe src='" + OldBrightcove + "VideoId%3d1001%26PlayerId%3d3001'></iframe>", "<iframe src=\"" + NewPlayer + "%7b3FE10010-0000-4000-8000-000000000003%7d&amp;PlayerId=%7b3FE10010-0000-4000-8000-000000000007%7d&amp;Width=640&amp;Height=360\"")]
        [InlineData("<a href='/SITECORE MODULES/Web/Brightcove/Player/Default.aspx?embedCode=VideoId%3d0%26PlaylistIdsAsString%3d2001%26PlayerId%3d3001'>x</a>", "<a href=\"" + NewPlayer + "%7b3FE10010-0000-4000-8000-000000000005%7d")]
        [InlineData("<img src='" + OldBrightcove + "VideoId%3d1001%26PlayerId%3d3001'>", null)]
        [InlineData("<iframe src='" + OldBrightcove + "VideoId%3d1001%26PlayerId%3d4242'></iframe>", null)]
        [InlineData("<iframe src='/sitecore modules/Web/Brightcove/Player/Default.aspx'></iframe>", null)]
        public void BrightcoveMigratesIframesAndLinksOfTheOldPlayerWhoseMediaAndPlayerAreFound(string html, string expected)
        {
            Item page = NewPage(html, string.Empty);

            BrightcoveMigration.Instance.Migrate(page, false);

            AssertMigrated(html, expected, Master.GetItem(page.ID)["Text"]);
        }

        [Theory]
        [InlineData("<iframe src='" + OldOoyala + "width=300&embedCode=ooyala-channel-1'></iframe>", "<iframe src=\"" + NewPlayer + "%7b3FE10011-0000-4000-8000-000000000005%7d&amp;Template=%7b3FE10002-0000-4000-8000-000000000014%7d&amp;PlayerId=%7b3FE10011-0000-4000-8000-000000000007%7d&amp;Width=300&amp;Height=360\"")]
        [InlineData("<iframe src='/sitecore modules/web/ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?embedCode=ooyala-channel-1'></iframe>", null)]
        [InlineData("<a href='" + OldOoyala + "embedCode=ooyala-channel-1'>x</a>", null)]
        public void OoyalaMigratesIframesOfTheOldPlayerPageByCase(string html, string expected)
        {
            Item page = NewPage(html, string.Empty);

            OoyalaMigration.Instance.Migrate(page, false);

            AssertMigrated(html, expected, Master.GetItem(page.ID)["Text"]);
        }

        [Theory]
        [InlineData(true, "{0D1D0000-0000-4000-8000-000000000105}", "{3FE10010-0000-4000-8000-000000000007}")]
        [InlineData(true, "0D1D0000000040008000000000000101", "3FE10010000040008000000000000003")]
        [InlineData(true, "{0D1D0000-0000-4000-8000-000000000106}|{0D1D0000-0000-4000-8000-000000000111}", null)]
        [InlineData(false, "{0D1D0000-0000-4000-8000-000000000114}|{0D1D0000-0000-4000-8000-000000000112}", "{3FE10011-0000-4000-8000-000000000009}|{3FE10011-0000-4000-8000-000000000005}")]
        [InlineData(false, "{0D1D0000-0000-4000-8000-000000000101}|{0D1D0000-0000-4000-8000-000000000301}", null)]
        public void LinksToOldMediaItemsPointAtTheNewOnesInTheSameForm(bool brightcove, string related, string expected)
        {
            Item page = NewPage(string.Empty, related);

            if (brightcove)
                BrightcoveMigration.Instance.Migrate(page, false);
            else
                OoyalaMigration.Instance.Migrate(page, false);

            Assert.Equal(expected ?? related, Master.GetItem(page.ID)["Related"]);
        }

        /// <summary>
        /// A null expected value requires the text to be unchanged. Otherwise only the start of the
        /// rewritten tag is compared, since the expected strings stop partway through the new
        /// markup.
        /// </summary>
        private static void AssertMigrated(string html, string expected, string text)
        {
            if (expected == null)
                Assert.Equal(html, text);
            else
                Assert.StartsWith(expected, text);
        }

        /// <summary>
        /// Encodes only the braces, as lowercase hex, to match the migrated URLs. For example,
        /// "{ab}" becomes "%7bab%7d".
        /// </summary>
        private static string Encode(string id)
        {
            return id.Replace("{", "%7b").Replace("}", "%7d");
        }

        /// <summary>
        /// The command runs on one item and its job is found by comparing the job list before and
        /// after the call. Single throws if zero or several new jobs have names starting with
        /// "Migrate".
        /// </summary>
        private static Job RunCommand(string name, string itemId, string deep)
        {
            var context = new CommandContext(new[] { Master.GetItem(itemId) });
            if (deep != null)
                context.Parameters["deep"] = deep;
            Job[] before = JobManager.GetJobs();
            CommandManager.GetCommand(name).Execute(context);
            Job job = JobManager.GetJobs().Except(before).Single(j => j.Name.StartsWith("Migrate"));
            // Polls every 20 ms with no timeout until the job finishes, then requires that it did
            // not fail.
            while (!job.IsDone)
                Thread.Sleep(20);
            Assert.False(job.Status.Failed);
            return job;
        }

        /// <summary>
        /// Adds a page with a unique short-id name under Home, using the page template, and writes
        /// both fields in one edit.
        /// </summary>
        private static Item NewPage(string text, string related)
        {
            Item page = Master.GetItem("/sitecore/content/Home").Add("Page " + ID.NewID.ToShortID(), new TemplateID(new ID("{0D1D0000-0000-4000-8000-000000000002}")));
            page.Editing.BeginEdit();
            page["Text"] = text;
            page["Related"] = related;
            page.Editing.EndEdit();
            return page;
        }
    }

    /// <summary>Sitecore.MediaFramework.Brightcove.Analytics and Sitecore.MediaFramework.Ooyala.Analytics: a player's event, sent to the web host, reaches its trigger.</summary>
    public class MediaFrameworkPlayerEventTests : IClassFixture<ContentSiloWebTests.WebHost>
    {
        /// <summary>
        /// The shared web host from the class fixture, used by every test in this class.
        /// </summary>
        private readonly ContentSiloWebTests.WebHost host;

        public MediaFrameworkPlayerEventTests(ContentSiloWebTests.WebHost host)
        {
            this.host = host;
        }

        [Theory]
        [InlineData("PlaybackStarted", "{3FE10010-0000-4000-8000-000000000003}", "Brightcove video is started.", "Sample Video")]
        [InlineData("TimeChanged", "{3FE10011-0000-4000-8000-000000000005}", "Ooyala video progress is changed.", "Sample Channel")]
        public void PlayerEventOfAnAccountsMediaIsRegisteredAsPageEvent(string name, string item, string text, string data)
        {
            // On success the handler answers with an empty body.
            Assert.Equal(string.Empty, Send(name, item));

            // Takes the last page event whose key is this item, so events left by earlier runs do
            // not interfere.
            XElement pageEvent = Store().Descendants("pageEvent").Last(e => (string)e.Attribute("key") == item);
            Assert.Equal(new[] { name, text, data }, new[] { (string)pageEvent.Attribute("name"), (string)pageEvent.Attribute("text"), (string)pageEvent.Attribute("data") });
        }

        [Fact]
        public void EventsOfTheOtherServiceAndItemsOutsideTheAccountsRegisterNothing()
        {
            // Records the page event count before sending, so the test can prove that no event is
            // added.
            int registered = Store().Descendants("pageEvent").Count();

            // Each service's event name is sent for the other service's item. Both requests answer
            // with an empty body but register nothing.
            Assert.Equal(string.Empty, Send("Start", "{3FE10010-0000-4000-8000-000000000005}"));
            Assert.Equal(string.Empty, Send("PlaybackStarted", "{3FE10011-0000-4000-8000-000000000003}"));
            // For an item outside the accounts, host.Get returns null.
            Assert.Null(Send("Start", "{3FE10000-0000-4000-8000-000000000002}"));

            Assert.Equal(registered, Store().Descendants("pageEvent").Count());
        }

        private string Send(string name, string item)
        {
            // The item id is URL-escaped so its braces survive in the query string.
            return host.Get("/sitecore%20modules/Web/MediaFramework/PlayerEvent.ashx?event=" + name + "&item=" + System.Uri.EscapeDataString(item));
        }

        private XDocument Store()
        {
            // If the analytics file does not exist yet, an empty analytics root is used, so counts
            // start at zero.
            string file = Path.Combine(host.Root, "App_Data", "analytics.xml");
            return File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("analytics"));
        }
    }
}
