/*
 * Tests the Brightcove module in-process against a local API server. The class fixture starts that
 * server with a seed of six videos and two playlists and points account 1001's read and write URLs
 * at it. Each test runs as the admin user in the shell site, imports the library through the
 * scheduled agents built from their config nodes, and then changes items through Sheer UI
 * pipelines or the server through direct RPC posts, checking the other side. Tests share the
 * server and the master database, and account settings that a test changes are restored in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Newtonsoft.Json;
using Sitecore;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Pipelines;
using Sitecore.Pipelines.Save;
using Sitecore.Security.Accounts;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Communication.Outbound.Output;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Pipelines.ItemCreated;
using Sitecore.Video.Brightcove.Queue;
using Sitecore.Video.Brightcove.Tasks.MediaSync;
using Sitecore.Web.UI.Sheer;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Sitecore.Video.Brightcove through its shipped include config and items, against the replacement server (stubs/BrightcoveApi).</summary>
    public class BrightcoveTests : IClassFixture<BrightcoveTests.Service>
    {
        /// <summary>
        /// Library folder of account 1001, where imports place the Videos, Playlists and Tags
        /// items.
        /// </summary>
        private const string Library = "/sitecore/media library/Modules/Brightcove Media/Account 1001/Library";

        public BrightcoveTests()
        {
            // xUnit creates the class once per test, so every test starts in the shell site as the
            // authenticated admin.
            Context.SetActiveSite("shell");
            Context.User = User.FromName("sitecore\\admin", true);
        }

        private static ApiAccountSettings Account
        {
            // Settings of publisher 1001, fetched anew at each use; tests change its write token
            // and inactive-sync flag and restore them in finally.
            get { return VideoOutboundManager.GetApiAccountSettings(1001); }
        }

        private static Database Master
        {
            get { return Database.GetDatabase("master"); }
        }

        [Fact]
        public void UpdateAgentQueuesAnUpdateOfEachConfiguredPublisher()
        {
            // Queue IDs already present, so the item this run adds can be told apart from
            // leftovers of other tests.
            List<string> before = VideoQueueManager.ReadAllQueueItems().Select(q => q.QueueId).ToList();

            Agent<UpdateAgent>().Run();

            // Exactly one new queue item must appear.
            BrightcoveQueueItem queued = Assert.Single(VideoQueueManager.ReadAllQueueItems(), q => !before.Contains(q.QueueId));
            Assert.Equal(VideoQueueActions.UpdateSitecore, queued.Action);
            Assert.Equal(1001, queued.PublisherId);
            Assert.Equal("master", queued.DatabaseName);
        }

        [Fact]
        public void ProcessQueueAgentImportsTheLibraryAndUpdatesItAfterAChange()
        {
            Import();
            Item video = Master.GetItem(Library + "/Videos/2001");
            Assert.Equal("Harbour", video.DisplayName);
            Assert.Equal("FREE", video["Economics"]);
            // Tags are stored as '|'-separated tag item IDs; Tags turns them into paths under the
            // Tags folder, filed by first letter, so sea becomes /S/sea.
            Assert.Equal(new[] { "/B/boats", "/S/sea" }, Tags(video, "Tags"));
            // Playlist 3001's Video Ids keep the seed order, comma-joined.
            Assert.Equal("2001,2101", Master.GetItem(Library + "/Playlists/3001")["Video Ids"]);
            Assert.Equal(new[] { "/N/night" }, Tags(Master.GetItem(Library + "/Playlists/3002"), "Filter Tags"));

            // Changes video 2002 in the server; the second import must bring the new name and the
            // added tag into the item.
            Post("update_video", new UpdateVideoParameters { VideoData = new VideoData { VideoId = 2002, VideoName = "Winter Pass", Tags = new List<string> { "snow", "winter" } } });
            Import();

            Item changed = Master.GetItem(Library + "/Videos/2002");
            Assert.Equal("Winter Pass", changed.DisplayName);
            Assert.Equal(new[] { "/S/snow", "/W/winter" }, Tags(changed, "Tags"));
        }

        [Theory]
        [InlineData("Videos/2003", "Short Description", "The city by night.")]
        [InlineData("Playlists/3002", "Name", "After Dark (Extended)")]
        public void SavingVideoOrPlaylistItemPushesTheChangedField(string path, string field, string value)
        {
            Import();
            Item item = Master.GetItem(Library + "/" + path);

            // Saving through the saveUI pipeline must push the changed field to the server.
            Save(item, field, value);

            // Reads the value back from the server: the video's short description or the
            // playlist's name.
            string remote = path.StartsWith("Videos")
                ? FindVideo(2003).ShortDescription
                : VideoOutboundManager.FindPlaylistById(new FindPlaylistCallArgs { PlaylistLibraryItem = Master.GetItem(Library + "/Playlists"), Parameters = new FindPlaylistParameters { PlaylistId = 3002 } }).PlaylistName;
            Assert.Equal(value, remote);
            // UpdateVideo and UpdatePlaylist must return false for the item at this ID.
            Item outside = Master.GetItem(path.StartsWith("Videos") ? "{0D1D0000-0000-4000-8000-000000000101}" : "{0D1D0000-0000-4000-8000-000000000102}");
            Assert.False(path.StartsWith("Videos")
                ? VideoOutboundManager.UpdateVideo(new UpdateVideoCallArgs { UseAllVideoItemFields = true, VideoItem = outside })
                : VideoOutboundManager.UpdatePlaylist(new UpdatePlaylistCallArgs { UseAllPlaylistItemFields = true, PlaylistItem = outside }));
        }

        [Theory]
        [InlineData(2101, false)]
        [InlineData(2102, true)]
        public void DeletingVideoItemDeletesOrDeactivatesItAndStripsPlaylists(long id, bool syncInactiveVideos)
        {
            Import();
            Item video = Master.GetItem(Library + "/Videos/" + id);
            // With the flag set, deleting a video deactivates it in the server instead of deleting
            // it.
            Account.SyncInactiveVideos = syncInactiveVideos;
            try
            {
                // The queued answer 'yes' replies to the delete pipeline's confirmation, so it
                // goes ahead without a user.
                Client("yes").Start("uiDeleteItems", new NameValueCollection { { "database", "master" }, { "items", video.ID.ToString() } });
            }
            finally
            {
                // Restored so later deletions remove videos again.
                Account.SyncInactiveVideos = false;
            }

            Assert.Null(Master.GetItem(video.ID));
            // No playlist's Video Ids may still list the deleted video, which was 2101 in 3001 or
            // 2102 in 3002.
            Assert.DoesNotContain(Master.GetItem(Library + "/Playlists").Children, p => p["Video Ids"].Split(',').Contains(id.ToString()));
            VideoData remote = FindVideo(id);
            // Expected INACTIVE when deactivated; otherwise the server no longer finds the video
            // and FindVideo returns null.
            Assert.Equal(syncInactiveVideos ? ItemStateOptions.INACTIVE : (ItemStateOptions?)null, remote == null ? null : remote.ItemState);
        }

        [Theory]
        [InlineData("__Standard Values", true)]
        [InlineData("harbour", false)]
        public void AddingItemRunsItemCreatedPipeline(string name, bool aborted)
        {
            // Adds a tag item under the Tags folder with the given name.
            Item tag = Master.GetItem(Library + "/Tags").Add(name, new TemplateID(BrightcoveTemplates.Tag.ID));

            var args = new BrightcoveItemCreatedArgs(tag);
            // The pipeline aborts for an item named __Standard Values and runs on for an ordinary
            // name.
            CorePipeline.Run("brightcoveItemCreated", args);

            Assert.Equal(aborted, args.Aborted);
        }

        [Fact]
        public void WrongWriteTokenLogsTheServiceErrorAndChangesNothing()
        {
            Import();
            Item video = Master.GetItem(Library + "/Videos/2001");
            // With this token the server refuses the write.
            Account.WriteToken = "wrong";
            try
            {
                Save(video, "Long Description", "Changed with a wrong token");
            }
            finally
            {
                // Restores the token the server accepts.
                Account.WriteToken = "write-token-1001";
            }

            // The seed has no long description for 2001, so it must stay empty.
            Assert.True(string.IsNullOrEmpty(FindVideo(2001).LongDescription));
            // All log files are joined, so the entry is found in whichever file it was written to.
            string log = Directory.GetFiles(ConfigReader.MapPath("App_Data/logs")).Select(File.ReadAllText).Aggregate(string.Empty, string.Concat);
            // The server's error code and name reach the log.
            Assert.Contains("UpdateVideoInBrightcove - error code: 210, error name: InvalidTokenError", log);
        }

        [Fact]
        public void QueuedUpdateAndDeleteOfItemsArePushedToTheServicePastAnUnreadableQueueFile()
        {
            Import();
            // An unterminated element that cannot be read as a queue item.
            string broken = ConfigReader.MapPath("App_Data/brightcove/broken.xml");
            File.WriteAllText(broken, "<BrightcoveQueueItem");
            try
            {
                Item update = Master.GetItem(Library + "/Videos/2002"), delete = Master.GetItem(Library + "/Videos/2103");
                // The server's name of 2002 now differs from the item's, so the queued update must
                // overwrite it.
                Post("update_video", new UpdateVideoParameters { VideoData = new VideoData { VideoId = 2002, VideoName = "Changed in the service" } });

                // An update and a delete are queued for two items, each with its queue field list.
                foreach (var queued in new[] { Tuple.Create(update, VideoQueueActions.UpdateBrightcove), Tuple.Create(delete, VideoQueueActions.DeleteBrightcove) })
                    VideoQueueManager.WriteQueueItemForItem(new VideoQueueItemParameters { Action = queued.Item2, PublisherId = 1001, Item = queued.Item1, QueueFields = VideoQueueManager.GetQueueFieldList(queued.Item1) });
                Agent<ProcessQueueAgent>().Run();

                // The item's Name wins over the server's change, and 2103 is gone from the server.
                Assert.Equal(update["Name"], FindVideo(2002).VideoName);
                Assert.Null(FindVideo(2103));
                // Processed entries are removed, while the unreadable file is left in the folder.
                Assert.Equal(new[] { "broken.xml" }, Directory.GetFiles(Path.GetDirectoryName(broken)).Select(Path.GetFileName));
            }
            finally
            {
                File.Delete(broken);
            }
        }

        [Fact]
        public void QueuedDownloadOfAVideoOfTheWebsiteUpdatesTheVideosOnly()
        {
            Import();
            // Video 2003 and, on the next line, playlist 3001 are both renamed in the server.
            Post("update_video", new UpdateVideoParameters { VideoData = new VideoData { VideoId = 2003, VideoName = "Downloaded" } });
            // The helper Post takes only video parameters, so the playlist change is posted
            // directly.
            Assert.Null(new RequestHelper().DoPost(Account.WriteUrl, new RpcPostData { Method = "update_playlist", Parameters = new UpdatePlaylistParameters { WriteToken = Account.WriteToken, PlaylistData = new PlaylistData { PlaylistId = 3001, PlaylistName = "Downloaded" } } }).Error.Message);

            // A DownloadVideo entry for the publisher that is not tied to an item.
            VideoQueueManager.WriteQueueItemForSitecore(new VideoQueueItemParameters { Action = VideoQueueActions.DownloadVideo, PublisherId = 1001, Database = Master });
            VideoQueueManager.GetProcessQueueAgent().ProcessQueue(1001, Master);

            // Only the video took the server's name while the playlist kept its own, and the queue
            // is empty afterwards.
            Assert.Equal(new[] { true, false }, new[] { Master.GetItem(Library + "/Videos/2003")["Name"], Master.GetItem(Library + "/Playlists/3001")["Name"] }.Select(name => name == "Downloaded"));
            Assert.Equal(0, VideoQueueManager.GetQueueItemCount());
        }

        [Fact]
        public void FindAllVideosReadsEveryPage()
        {
            var library = new VideoLibraryItem(Master.GetItem(Library + "/Videos"));

            // Page size 2 forces several pages, since the default read returns more than two
            // videos.
            List<VideoData> paged = VideoOutboundManager.FindAllVideos(new FindAllVideosCallArgs { VideoLibraryItem = library, Parameters = new FindAllVideosParameters { PageSize = 2 } });

            List<VideoData> all = VideoOutboundManager.FindAllVideos(new FindAllVideosCallArgs { VideoLibraryItem = library });
            Assert.True(all.Count > 2);
            // The paged read must give the same IDs in the same order as a single default read.
            Assert.Equal(all.Select(v => v.VideoId), paged.Select(v => v.VideoId));
        }

        [Fact]
        public void QueryStringHoldsEveryValueWithEnumsByNameAndListsCommaJoined()
        {
            var writer = new UrlWriter("http://127.0.0.1/services/library");

            // A token with a space and a list of two enum values; every other property keeps its
            // default.
            new QueryStringSerializer().Serialize(writer, new FindAllPlaylistsParameters { ReadToken = "a b", PlaylistFields = new List<PlaylistFields> { PlaylistFields.id, PlaylistFields.videoIds } });

            string[] query = writer.ToString().Substring("http://127.0.0.1/services/library?".Length).Split('&');
            // Sorted ordinally so parameter order does not matter; defaults are written too, enums
            // by name, the list comma-joined and encoded as %2c, and the space as +.
            Assert.Equal(new[] { "command=find_all_playlists", "get_item_count=False", "media_delivery=HTTP", "page_number=0", "page_size=0", "playlist_fields=id%2cvideoIds", "sort_by=PUBLISH_DATE", "sort_order=ASC", "token=a+b" }, query.OrderBy(q => q, StringComparer.Ordinal));
        }

        [Theory]
        [InlineData("\"1700000000000\"")]
        [InlineData("1700000000000")]
        public void DatesAreReadAsMillisecondsAndWrittenAsSeconds(string json)
        {
            // A date given as a JSON string or a number is read as milliseconds since the Unix
            // epoch: 1700000000000 ms is 1,700,000,000 s.
            VideoData read = JsonConvert.DeserializeObject<VideoData>("{\"creationDate\": " + json + "}");
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20), read.CreationDate);

            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so this checks that the written value does not
            // depend on culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string written;
            try
            {
                // ToLocalTime treats the unspecified epoch as UTC, so this is the epoch in local
                // time plus 90.5 seconds; the expected output is '90.5', in seconds with a point.
                written = JsonConvert.SerializeObject(new VideoData { CreationDate = new DateTime(1970, 1, 1, 0, 0, 0).ToLocalTime().AddSeconds(90.5) });
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("{\"creationDate\":\"90.5\"}", written);
        }

        private static T Agent<T>()
        {
            // Matches the type attribute by the full name plus a comma, so a type whose name
            // merely starts the same does not match; exactly one agent node must exist.
            XmlNode node = Factory.GetConfigNode("scheduling").SelectNodes("agent").Cast<XmlElement>().Single(a => a.GetAttribute("type").StartsWith(typeof(T).FullName + ","));
            // Builds the agent from its config node, with the parameters the config gives.
            return (T)Factory.CreateObject(node, true);
        }

        /// <summary>The library's update queued by the update agent and worked by the queue agent, as their schedules run them.</summary>
        private static void Import()
        {
            Agent<UpdateAgent>().Run();
            Agent<ProcessQueueAgent>().Run();
        }

        private static string[] Tags(Item item, string field)
        {
            string tags = Master.GetItem(Library + "/Tags").Paths.FullPath;
            // Each '|'-separated ID is resolved to the tag item's path below the Tags folder, and
            // sorting makes the result independent of the field's order.
            return item[field].Split('|').Select(id => Master.GetItem(id).Paths.FullPath.Substring(tags.Length)).OrderBy(p => p).ToArray();
        }

        private static VideoData FindVideo(long id)
        {
            // Null when the server does not know the ID, which the delete tests rely on.
            return VideoOutboundManager.FindVideoById(new FindVideoCallArgs { VideoLibraryItem = Master.GetItem(Library + "/Videos"), Parameters = new FindVideoParameters { VideoId = id } });
        }

        private static void Post(string method, UpdateVideoParameters parameters)
        {
            // Uses the account's current token, so the post is accepted.
            parameters.WriteToken = Account.WriteToken;
            Assert.Null(new RequestHelper().DoPost(Account.WriteUrl, new RpcPostData { Method = method, Parameters = parameters }).Error.Message);
        }

        private static void Save(Item item, string field, string value)
        {
            // One item and one field: the save carries only the changed value.
            var save = new SaveArgs(new[] { new SaveArgs.SaveItem { ID = item.ID, Fields = new[] { new SaveArgs.SaveField { ID = item.Fields[field].ID, Value = value } } } });
            // Runs the saveUI pipeline on a client page with no queued answers.
            Client().Start("saveUI", save);
        }

        private static ClientPage Client(params string[] answers)
        {
            var page = new ClientPage { IsEvent = true };
            // Queued answers reply, in order, to prompts the pipelines raise.
            foreach (string answer in answers)
                page.Answers.Enqueue(answer);
            // Becomes the context's client page and is returned.
            return Context.ClientPage = page;
        }

        /// <summary>The replacement server on a free loopback port, seeded with videos, playlists and tags; account 1001 points at it.</summary>
        public class Service : IDisposable
        {
            /// <summary>
            /// Six videos and two playlists; 2101 to 2103 exist to be deleted, deactivated or
            /// deleted by a queued entry.
            /// </summary>
            private const string Seed = @"{ ""accountId"": 1001, ""videos"": [
                { ""id"": 2001, ""name"": ""Harbour"", ""tags"": [""sea"", ""boats""], ""economics"": ""FREE"", ""itemState"": ""ACTIVE"", ""creationDate"": 1700000000000 },
                { ""id"": 2002, ""name"": ""Pass"", ""tags"": [""snow""], ""itemState"": ""ACTIVE"" },
                { ""id"": 2003, ""name"": ""Lights"", ""shortDescription"": ""The city."", ""tags"": [""night""] },
                { ""id"": 2101, ""name"": ""To delete"" }, { ""id"": 2102, ""name"": ""To deactivate"", ""itemState"": ""ACTIVE"" }, { ""id"": 2103, ""name"": ""Queued delete"" } ],
              ""playlists"": [ { ""id"": 3001, ""name"": ""Travel"", ""videoIds"": [2001, 2101] }, { ""id"": 3002, ""name"": ""After Dark"", ""videoIds"": [2003, 2102], ""filterTags"": [""night""] } ] }";

            private readonly BrightcoveApi.ApiServer server;

            public Service()
            {
                WebRoot.Use();
                // Port 0 lets the system pick a free loopback port; the listener stops so the
                // server can bind it.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                string seed = Path.GetTempFileName();
                File.WriteAllText(seed, Seed);
                server = new BrightcoveApi.ApiServer(port, "read-token-1001", "write-token-1001", seed);
                server.Start();
                // Points account 1001's URLs at the server for the whole class.
                Account.ReadUrl = "http://127.0.0.1:" + port + "/services/library";
                Account.WriteUrl = "http://127.0.0.1:" + port + "/services/post";
            }

            public void Dispose()
            {
                // Stops the server once all tests of the class have run.
                server.Dispose();
            }
        }
    }
}
