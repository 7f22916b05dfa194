using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.Ooyala.Provider.Logic.Synchronization;
using Sitecore.Ooyala.Provider.Managers;
using Xunit;

namespace Backend.Tests
{
    /// <summary>009's client against the replacement API: signed requests, paging and the shapes it parses.</summary>
    [Collection("Ooyala API")]
    public class OoyalaProviderTests
    {
        private readonly OoyalaServer server;

        public OoyalaProviderTests(OoyalaServer server)
        {
            this.server = server;
        }

        [Theory]
        [InlineData(OoyalaServer.Key, OoyalaServer.Secret, Account.ValidStatus.Correct)]
        [InlineData("other-key", OoyalaServer.Secret, Account.ValidStatus.ApiKeyWrong)]
        [InlineData(OoyalaServer.Key, "other-secret", Account.ValidStatus.ApiSecretWrong)]
        public void CheckForValidationTellsWhichCredentialIsWrong(string key, string secret, Account.ValidStatus expected)
        {
            Assert.Equal(expected, new Account(key, secret).CheckForValidation());
        }

        [Fact]
        public void AssetsParseAsVideosAndChannelsWithLabelsRestrictionsAndLineup()
        {
            MediaList media = Manager().GetAllMedia();

            Video goal = Assert.IsType<Video>(media.Single(m => m.EmbedCode == "video-goal"));
            Assert.Equal(MediaObject.StatusType.live, goal.Status);
            Assert.Equal(61000, goal.Duration);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), goal.CreatedAt);
            Assert.Equal(new[] { "lbl-sport" }, goal.Labels);
            Assert.Null(goal.TimeRestrictions);
            TimeRestrictions restrictions = media.Single(m => m.EmbedCode == "video-concert").TimeRestrictions;
            Assert.Equal(DayOfWeek.Saturday, restrictions.RecurringDays);
            Assert.Equal(TimeSpan.FromHours(18), restrictions.StartTime);
            Channel channel = Assert.IsType<Channel>(media.Single(m => m.EmbedCode == "channel-highlights"));
            Assert.Equal(new[] { "video-goal", "video-concert" }, channel.VideoList);
        }

        [Fact]
        public void MediaOperationsUpdateOlderDeleteMissingThenAddNewVideosBeforeChannels()
        {
            var carcass = new MediaListCarcass
            {
                new CarcassElement("video-goal", new DateTime(2020, 1, 1)),
                new CarcassElement("gone", new DateTime(2020, 1, 1)),
                new CarcassElement("video-concert", new DateTime(2030, 1, 1))
            };

            List<MediaOperation> operations = new OperationsManager { Account = server.Account }.GetMediaOperations(carcass).Cast<MediaOperation>().ToList();

            Assert.Equal(new[] { "video-goal Update", "gone Delete" }, operations.Take(2).Select(o => o.EmbedCode + " " + o.Type));
            Assert.IsType<Video>(operations[0].MediaObject);
            Assert.DoesNotContain(operations, o => o.EmbedCode == "video-concert");
            MediaOperation added = operations.Single(o => o.EmbedCode == "channel-highlights");
            Assert.Equal(Operation.OperationType.Add, added.Type);
            Assert.IsType<Channel>(added.MediaObject);
            Assert.True(operations.Where(o => o.Type == Operation.OperationType.Add).SkipWhile(o => o.MediaObject is Video).All(o => o.MediaObject is Channel));
        }

        [Fact]
        public void LabelsOfSeveralPagesComeBackOnceAsATree()
        {
            MediaManager manager = Manager();
            Label parent = manager.CreateLabel("Paging");
            try
            {
                for (int i = 0; i < 500; i++)
                    manager.CreateLabel("Child " + i, parent.ID);

                LabelsTree tree = manager.GetAllLabels();
                OperationsQueue operations = new OperationsManager { Account = server.Account }.GetLabelsOperations(new List<Label>());

                Assert.Equal(500, tree.Single(l => l.ID == parent.ID).Children.Count);
                Assert.Equal("/News/Sport", tree.FindLabelByID("lbl-sport").FullName);
                Assert.Equal("lbl-news", tree.Single(l => l.Children.Any(c => c.ID == "lbl-sport")).ID);
                Assert.Equal(operations.Count, operations.Cast<LabelOperation>().Select(o => o.ID).Distinct().Count());
                Assert.True(operations.Count > 500);
            }
            finally
            {
                manager.DeleteLabel(parent.ID);
            }
            Assert.Null(manager.GetAllLabels().FindLabelByID(parent.ID));
        }

        [Fact]
        public void ChannelEditsReachTheServiceAndComeBack()
        {
            MediaManager manager = Manager();
            Channel channel = manager.CreateChannel("Edited channel", string.Empty);
            try
            {
                manager.SetList(channel.EmbedCode, new List<string> { "video-goal" });
                manager.SetMetadata(channel.EmbedCode, new Dictionary<string, string> { { "topic", "goals & more" } });
                manager.SetPlayer(channel.EmbedCode, "player-dark");
                manager.ReAssignMultipleLabels(channel.EmbedCode, new List<string> { "lbl-music" });
                Channel modified = Assert.IsType<Channel>(manager.Modify(channel.EmbedCode, "Renamed channel", "About goals", "paused"));

                Assert.Equal("Renamed channel", modified.Name);
                Assert.Equal(MediaObject.StatusType.paused, modified.Status);
                Assert.Equal(new[] { "video-goal" }, modified.VideoList);
                Assert.Equal("goals & more", manager.GetMetadata(channel.EmbedCode)["topic"]);
                Assert.Equal("player-dark", manager.GetPlayerID(channel.EmbedCode));
                manager.DeleteFromList(channel.EmbedCode, "video-goal");
                var stored = (Channel)manager.GetAllMedia().Single(m => m.EmbedCode == channel.EmbedCode);
                Assert.Empty(stored.VideoList);
                Assert.Equal(new[] { "lbl-music" }, stored.Labels);
            }
            finally
            {
                manager.Delete(channel.EmbedCode);
            }
        }

        [Fact]
        public void ChosenPreviewImageBecomesTheAssetsPreview()
        {
            MediaManager manager = Manager();
            TranscodingPreviewImage image = manager.GetTranscodingPreviewImages("video-goal").Single(i => i.Time == 30000);

            PrimaryPreviewImage primary = manager.SelectPrimaryPreviewImage("video-goal", PrimaryPreviewImage.ImageType.generated, image.Time);

            Assert.Equal(image.Url, primary.Url);
            Assert.Equal(image.Url, manager.GetAllMedia().Single(m => m.EmbedCode == "video-goal").PreviewImageUrl);
        }

        [Fact]
        public void PlayerChangesAreSignedWithTheirBodyAndComeBackEqual()
        {
            var players = new PlayersManager { Account = server.Account };
            Player created = players.CreatePlayer("Test player");
            try
            {
                Player stale = players.GetSelectedPlayer(created.ID);
                created.Branding.AccentColor = "#123456";
                created.Watermark.Alpha = 0.25f;

                Player modified = players.Modify(created.ID, created);

                Assert.True(modified == players.GetSelectedPlayer(created.ID));
                Assert.Equal("#123456", modified.Branding.AccentColor);
                Assert.Equal(0.25f, modified.Watermark.Alpha);
                Assert.Equal(created.ID, players.GetPlayers().First().ID);
                var operations = new OperationsManager { Account = server.Account }.GetPublishOperations(new List<Player> { stale });
                Assert.Equal(Operation.OperationType.Update, operations.Cast<PublishOperation>().Single(o => o.ID == created.ID).Type);
            }
            finally
            {
                players.Delete(created.ID);
            }
        }

        [Fact]
        public void UploadSendsEveryPieceReportingProgressThenCompletes()
        {
            MediaManager manager = Manager();
            var progress = new List<int>();
            var done = new ManualResetEventSlim();
            string failure = null;
            manager.UploadProgressChanged += (sender, e) => progress.Add(e.ProgressPercentage);
            manager.UploadCompleted += (sender, e) => done.Set();
            manager.UploadFailed += (sender, e) => { failure = e.ExceptionMessage; done.Set(); };

            Video video = manager.BeginUploadVideo("Upload", "Sent in pieces", "clip.mp4", new MemoryStream(new byte[5 * 1024 * 1024 / 2]));
            try
            {
                Assert.Equal(MediaObject.StatusType.uploading, video.Status);
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                Assert.Null(failure);
                Assert.Equal(new[] { 40, 80, 100 }, progress);
                MediaObject uploaded = manager.GetAllMedia().Single(m => m.EmbedCode == video.EmbedCode);
                Assert.Equal(MediaObject.StatusType.live, uploaded.Status);
                Assert.Equal("clip.mp4", uploaded.OriginalFileName);
            }
            finally
            {
                manager.Delete(video.EmbedCode);
            }
        }

        private MediaManager Manager()
        {
            return new MediaManager { Account = server.Account };
        }
    }
}
