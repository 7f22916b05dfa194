/*
 * Runs the provider's MediaManager and OperationsManager against the stub API that the shared
 * "Ooyala API" collection fixture starts, with the fixture's key and secret. Read tests check how
 * seeded assets and labels are parsed into videos, channels, restrictions and a label tree. Write
 * tests create a channel or a label subtree, change it through the service and read it back. They
 * delete it in a finally block, so the seed data that other tests in the collection rely on stays
 * the same.
 */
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
    /// <summary>Sitecore.Ooyala.Provider's client against the replacement API: signed requests, paging and the shapes it parses.</summary>
    [Collection("Ooyala API")]
    public class OoyalaProviderTests
    {
        /// <summary>
        /// One instance is shared by every test class in the collection, so the server and its data
        /// persist between tests.
        /// </summary>
        private readonly OoyalaServer server;

        public OoyalaProviderTests(OoyalaServer server)
        {
            this.server = server;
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
            // A video without restrictions gets null, not an empty object, while video-concert
            // gets weekend days starting at 18:00.
            Assert.Null(goal.TimeRestrictions);
            TimeRestrictions restrictions = media.Single(m => m.EmbedCode == "video-concert").TimeRestrictions;
            Assert.Equal(new List<DayOfWeek> { DayOfWeek.Saturday, DayOfWeek.Sunday }, restrictions.RecurringDays);
            Assert.Equal(TimeSpan.FromHours(18), restrictions.StartTime);
            Channel channel = Assert.IsType<Channel>(media.Single(m => m.EmbedCode == "channel-highlights"));
            Assert.Equal(new[] { "video-goal", "video-concert" }, channel.VideoList);
        }

        [Fact]
        public void MediaOperationsUpdateOlderDeleteMissingThenAddNewVideosBeforeChannels()
        {
            // Local dates drive the outcome: video-goal at 2020 is older than the server's copy,
            // so it is updated. "gone" does not exist on the server, so it is deleted.
            // video-concert at 2030 is newer, so it gets no operation. channel-highlights is not
            // listed here, so it is added.
            var carcass = new MediaListCarcass
            {
                new CarcassElement("video-goal", new DateTime(2020, 1, 1)),
                new CarcassElement("gone", new DateTime(2020, 1, 1)),
                new CarcassElement("video-concert", new DateTime(2030, 1, 1))
            };

            List<MediaOperation> operations = new OperationsManager { Account = server.Account }.GetMediaOperations(carcass).Cast<MediaOperation>().ToList();

            // Updates and deletes come first, ahead of any add.
            Assert.Equal(new[] { "video-goal Update", "gone Delete" }, operations.Take(2).Select(o => o.EmbedCode + " " + o.Type));
            Assert.IsType<Video>(operations[0].MediaObject);
            Assert.DoesNotContain(operations, o => o.EmbedCode == "video-concert");
            MediaOperation added = operations.Single(o => o.EmbedCode == "channel-highlights");
            Assert.Equal(Operation.OperationType.Add, added.Type);
            Assert.IsType<Channel>(added.MediaObject);
            // Once the added videos are skipped, only channels remain, so every video add comes
            // before every channel add.
            Assert.True(operations.Where(o => o.Type == Operation.OperationType.Add).SkipWhile(o => o.MediaObject is Video).All(o => o.MediaObject is Channel));
        }

        [Fact]
        public void LabelsOfSeveralPagesComeBackOnceAsATree()
        {
            MediaManager manager = Manager();
            Label parent = manager.CreateLabel("Paging");
            try
            {
                // Five hundred children make the label listing span several pages, which exercises
                // the client's paging.
                for (int i = 0; i < 500; i++)
                    manager.CreateLabel("Child " + i, parent.ID);

                LabelsTree tree = manager.GetAllLabels();
                // With an empty local list, every label on the server becomes an operation, so
                // duplicate IDs here would mean a page was fetched twice.
                OperationsQueue operations = new OperationsManager { Account = server.Account }.GetLabelsOperations(new List<Label>());

                Assert.Equal(500, tree.Single(l => l.ID == parent.ID).Children.Count);
                Assert.Equal("/News/Sport", tree.FindLabelByID("lbl-sport").FullName);
                Assert.Equal("lbl-news", tree.Single(l => l.Children.Any(c => c.ID == "lbl-sport")).ID);
                Assert.Equal(operations.Count, operations.Cast<LabelOperation>().Select(o => o.ID).Distinct().Count());
                // The count is above 500 because the parent and the seeded labels are counted
                // along with the children.
                Assert.True(operations.Count > 500);
            }
            finally
            {
                manager.DeleteLabel(parent.ID);
            }
            // Runs after the finally block, so it confirms that deleting the parent took the label
            // out of a fresh listing.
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
                // Modify takes the status as a string and returns the re-read media object, so its
                // name, status and list reflect the earlier edits.
                Channel modified = Assert.IsType<Channel>(manager.Modify(channel.EmbedCode, "Renamed channel", "About goals", "paused"));

                Assert.Equal("Renamed channel", modified.Name);
                Assert.Equal(MediaObject.StatusType.paused, modified.Status);
                Assert.Equal(new[] { "video-goal" }, modified.VideoList);
                Assert.Equal("goals & more", manager.GetMetadata(channel.EmbedCode)["topic"]);
                Assert.Equal("player-dark", manager.GetPlayerID(channel.EmbedCode));
                manager.DeleteFromList(channel.EmbedCode, "video-goal");
                // Reads the whole listing again instead of trusting the removal call, to check
                // what the service actually stored.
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
        public void NamesBeyondAsciiAreSignedAsSent()
        {
            MediaManager manager = Manager();
            // The name is non-ASCII, and it must come back unchanged both on create and after
            // Modify.
            Channel channel = manager.CreateChannel("Caf\u00e9 Z\u00fcrich", string.Empty);
            try
            {
                Assert.Equal("Caf\u00e9 Z\u00fcrich", channel.Name);
                Assert.Equal("R\u00e9sum\u00e9", manager.Modify(channel.EmbedCode, "R\u00e9sum\u00e9", string.Empty, "live").Name);
            }
            finally
            {
                manager.Delete(channel.EmbedCode);
            }
        }

        /// <summary>
        /// Each call builds a new manager that holds only the shared account.
        /// </summary>
        private MediaManager Manager()
        {
            return new MediaManager { Account = server.Account };
        }
    }
}
