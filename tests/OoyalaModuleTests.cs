/*
 * Exercises the Ooyala module's agent, its save, insert and delete pipelines, and its account
 * checks in process, against the API server shared through the "Ooyala API" collection. Each test
 * seeds objects in the service through MediaManager and PlayersManager, wrapped by Temporary so
 * that Dispose deletes whatever still exists. It then creates an account item with NewAccount and
 * runs the configured SyncManager agent through RunAgent, which waits for the account's job to
 * finish. Editor actions go through Sheer pipelines on a ClientPage from Client, whose queued
 * answers reply to prompts in order. Dispose deletes the account items first, then runs the
 * cleanup actions in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using Sitecore;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Jobs;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Pipelines.Save;
using Sitecore.Security.Accounts;
using Sitecore.Web.UI.Sheer;
using Xunit;
using OoyalaIDs = Sitecore.Ooyala.IDs;
using Templates = Sitecore.Ooyala.Templates;

namespace Backend.Tests
{
    /// <summary>
    /// Sitecore.Ooyala's load and sync (the SyncManager agent), the content editor's save, insert and delete, and the
    /// account checks, through the shipped config against the replacement API. Each test makes its own
    /// account of the test server, and its own objects in the service, which it removes again.
    /// </summary>
    [Collection("Ooyala API")]
    public class OoyalaModuleTests : IDisposable
    {
        /// <summary>
        /// Account items made by NewAccount, deleted in Dispose.
        /// </summary>
        private readonly List<Item> accounts = new List<Item>();
        /// <summary>
        /// Undo steps for the service, run after the accounts are deleted.
        /// </summary>
        private readonly List<Action> cleanUp = new List<Action>();
        private readonly MediaManager service;
        private readonly PlayersManager players;

        public OoyalaModuleTests(OoyalaServer server)
        {
            Context.SetActiveSite("shell");
            Context.User = User.FromName("sitecore\\admin", true);
            // Both managers use the server's account, so they see what the agent loads.
            service = new MediaManager { Account = server.Account };
            players = new PlayersManager { Account = server.Account };
        }

        private static Database Master
        {
            get { return Database.GetDatabase("master"); }
        }

        [Fact]
        public void AgentLoadsAnEmptyAccountThenSyncsTheChangesOfTheService()
        {
            // Two channels and a label made before the account exists, so the first run loads
            // them.
            Channel labelled = Temporary(service.CreateChannel("Labelled", string.Empty));
            Channel deleted = Temporary(service.CreateChannel("To delete", string.Empty));
            Label moved = Temporary(service.CreateLabel("Moved"));
            // The labelled channel gets the label that is moved later.
            service.ReAssignMultipleLabels(labelled.EmbedCode, new List<string> { moved.ID });
            Item account = NewAccount(OoyalaServer.Key, OoyalaServer.Secret);

            // The first run on an empty account loads everything.
            Job load = RunAgent(account);

            Assert.Contains("Item 'Labels List' is created!", load.Status.Messages);
            // A label's full name joins its ancestors' names, here News then Sport.
            Assert.Equal("/News/Sport", LabelItem(account, "lbl-sport")[Templates.Label.FullName]);
            Assert.Equal(new[] { "Dark Player", "Default Player" }, account.Children["Players List"].Children.Select(p => p.Name).OrderBy(n => n));
            // Custom metadata is stored as "{key},{value}" pairs joined by "|".
            Assert.Equal("{team},{Blue}|{season},{2024}", Asset(account, "video-goal")[Templates.MediaElement.CustomMetadata]);
            Item media = account.Children["Media Content"];
            // An item with no embed code and an empty bucket, both expected to be removed by the
            // sync.
            Item stray = media.Add("Stray", new TemplateID(Templates.Channel.TemplateID));
            Item bucket = media.Add("Empty bucket", new TemplateID(Templates.ItemBuckets.Bucket.TemplateID));
            Channel added = Temporary(service.CreateChannel("Added", string.Empty));
            // A seeded video, which changed since its last update (the service's times are in seconds).
            cleanUp.Add(() => service.Modify("video-concert", "Summer concert", string.Empty, "paused"));
            service.Modify("video-concert", "Renamed concert", "Now renamed", "live");
            service.Delete(deleted.EmbedCode);
            service.MoveLabel(moved.ID, "lbl-sport");
            // The seeded video leaves lbl-sport; its ancestor lbl-news keeps its own channel.
            cleanUp.Add(() => service.ReAssignMultipleLabels("video-goal", new List<string> { "lbl-sport" }));
            // An empty list removes all of video-goal's labels.
            service.ReAssignMultipleLabels("video-goal", new List<string>());

            Job sync = RunAgent(account);

            // The second run on a loaded account synchronizes instead of loading.
            Assert.Contains("Labels Synchronization is in process.", sync.Status.Messages);
            Assert.Equal("Process is finished with success!", sync.Status.Messages.Last());
            // The double space belongs to the agent's message.
            Assert.Contains("Generating Media Players  Synchronization Operations finished. There are 0 synchronization operations in the queue", sync.Status.Messages);
            // The renamed video's name, description and status all follow the service.
            Assert.Equal(new[] { "Renamed concert", "Now renamed", "live" }, new[] { Asset(account, "video-concert").Name, Asset(account, "video-concert")[Templates.MediaElement.Description], Asset(account, "video-concert")[Templates.MediaElement.Status] });
            Assert.Equal("Added", Asset(account, added.EmbedCode).Name);
            // Asset returns null once no item carries the deleted channel's embed code.
            Assert.Null(Asset(account, deleted.EmbedCode));
            Assert.Null(Master.GetItem(stray.ID));
            Assert.Null(Master.GetItem(bucket.ID));
            Item movedItem = LabelItem(account, moved.ID);
            // The moved label's full name and parent follow its new place under Sport.
            Assert.Equal("/News/Sport/Moved", movedItem[Templates.Label.FullName]);
            Assert.Equal("lbl-sport", movedItem.Parent[Templates.Label.ID]);
            Assert.Contains(Asset(account, "channel-highlights").ID.ToString(), LabelItem(account, "lbl-news")[Templates.Label.AssetsList]);
            // The moved label's assets reach its new parent and that parent's label ancestors (on threads of their own).
            string asset = Asset(account, labelled.EmbedCode).ID.ToString();
            // Eventually polls for about 20 seconds at most.
            Assert.True(Eventually(() => LabelItem(account, "lbl-sport")[Templates.Label.AssetsList].Contains(asset) && LabelItem(account, "lbl-news")[Templates.Label.AssetsList].Contains(asset)));
        }

        [Fact]
        public void SavePushesTheEditsOfAVideoALabelAndAPlayerToTheService()
        {
            // Each service object is registered for cleanup as it is made.
            Video video = Temporary(Upload("Video to edit"));
            Label label = Temporary(service.CreateLabel("Label to edit"));
            Player player = Temporary(players.CreatePlayer("Player to edit"));
            // A watermark set only in the service, to show that a save from the item keeps it.
            player.Watermark.ImageUrl = "http://127.0.0.1/logo.png";
            players.Modify(player.ID, player);
            Item account = NewAccount(OoyalaServer.Key, OoyalaServer.Secret);
            // The load gives the service objects their items.
            RunAgent(account);

            // Save takes field ID and value pairs: here the video's name and description.
            Save(Asset(account, video.EmbedCode), Templates.MediaElement.Name, "Edited video", Templates.MediaElement.Description, "Edited description");
            Save(LabelItem(account, label.ID), Templates.Label.Name, "Edited label");
            // The player item whose ID field holds the service's player id.
            Save(account.Children["Players List"].Children.Single(p => p[Templates.Player.ID] == player.ID), Templates.Player.AccentColor, "#123456");

            MediaObject edited = service.GetAllMedia().Single(m => m.EmbedCode == video.EmbedCode);
            Assert.Equal(new[] { "Edited video", "Edited description" }, new[] { edited.Name, edited.Description });
            Assert.Equal("Edited video", Asset(account, video.EmbedCode).Name);
            Assert.Equal("Edited label", service.GetAllLabels().FindLabelByID(label.ID).Name);
            // A label at the top of the list has a full name of "/" plus its name.
            Assert.Equal("/Edited label", LabelItem(account, label.ID)[Templates.Label.FullName]);
            Player saved = players.GetSelectedPlayer(player.ID);
            // The accent colour is pushed, and the watermark set only in the service survives.
            Assert.Equal(new[] { "#123456", "http://127.0.0.1/logo.png" }, new[] { saved.Branding.AccentColor, saved.Watermark.ImageUrl });
        }

        [Fact]
        public void SaveOfAVideoPushesItsEditsWhenItsAccountHasNoLabelsList()
        {
            Video video = Temporary(Upload("Video without labels list"));
            Item account = NewAccount(OoyalaServer.Key, OoyalaServer.Secret);
            RunAgent(account);
            // The labels list is removed after the load, leaving the account without one.
            account.Children["Labels List"].Delete();

            Save(Asset(account, video.EmbedCode), Templates.MediaElement.Name, "Edited unlisted video");

            Assert.Equal("Edited unlisted video", service.GetAllMedia().Single(m => m.EmbedCode == video.EmbedCode).Name);
            Assert.Equal("Edited unlisted video", Asset(account, video.EmbedCode).Name);
        }

        [Theory]
        [InlineData("no", "")]
        [InlineData("yes", "changed")]
        public void CheckRevisionAsksBeforeOverwritingAChangedRevision(string answer, string saved)
        {
            Item account = NewAccount(OoyalaServer.Key, OoyalaServer.Secret);
            // A video comes first in the save; the account after it is still checked.
            Item video = account.Add("Video", new TemplateID(Templates.Video.TemplateID));
            // The answer replies to the overwrite confirm.
            ClientPage page = Client(answer);

            // The account is posted with a revision it does not have and a new __Ribbon value, so
            // the save sees it as changed elsewhere.
            SaveArgs.SaveItem changed = Posted(account, "{00000000-0000-0000-0000-000000000001}", Master.GetItem(account.ID).Fields["__Ribbon"].ID, "changed").Items[0];

            // Two items in one save; the confirm must still come for the second one.
            page.Start("saveUI", new SaveArgs(new[] { Posted(video, video[FieldIDs.Revision]).Items[0], changed }));

            Assert.Equal("One or more items have been changed.\n\nDo you want to overwrite these changes?", page.ClientResponse.Commands.Single(c => c.Command == "confirm").Value);
            // "no" leaves __Ribbon empty; "yes" writes it.
            Assert.Equal(saved, Master.GetItem(account.ID)["__Ribbon"]);
        }

        [Fact]
        public void InsertCreatesAChannelALabelAndAPlayerInTheServiceAndAVideoAsksForItsUpload()
        {
            Item account = NewAccount(OoyalaServer.Key, OoyalaServer.Secret);
            RunAgent(account);

            // Each insert answers the template-and-name prompt, and the new item is read back
            // through resultId.
            Item channel = Insert(account.Children["Media Content"], Templates.Channel.TemplateID, "Inserted channel");
            Item label = Insert(LabelItem(account, "lbl-news"), Templates.Label.TemplateID, "Inserted label");
            Item player = Insert(account.Children["Players List"], Templates.Player.TemplateID, "Inserted player");
            // A label inserted directly under the account, outside its labels list.
            Item stray = Insert(account, Templates.Label.TemplateID, "Stray label");
            // The service ids are read before any assertion, so the cleanups below can delete
            // those objects even when the test fails.
            string embedCode = channel[Templates.MediaElement.Embed], labelId = label[Templates.Label.ID], playerId = player[Templates.Player.ID], strayId = stray[Templates.Label.ID];
            cleanUp.Add(() => service.Delete(embedCode));
            cleanUp.Add(() => service.DeleteLabel(labelId));
            cleanUp.Add(() => service.DeleteLabel(strayId));
            cleanUp.Add(() => players.Delete(playerId));
            ClientPage page;
            // The video insert keeps its page to read the commands it sent.
            Item video = Insert(account.Children["Media Content"], Templates.Video.TemplateID, "Inserted video", out page);

            Assert.Equal("Inserted channel", service.GetAllMedia().Single(m => m.EmbedCode == embedCode).Name);
            Label created = service.GetAllLabels().FindLabelByID(labelId);
            // A label inserted under lbl-news is made in the service with lbl-news as its parent.
            Assert.Equal(new[] { "Inserted label", "lbl-news" }, new[] { created.Name, created.ParentId });
            Assert.Equal("Inserted player", players.GetSelectedPlayer(playerId).Name);
            // A label inserted outside the account's labels list moves into it.
            Assert.Equal(account.Children["Labels List"].ID, Master.GetItem(stray.ID).ParentID);
            // Moving the stray label does not create a second labels list.
            Assert.Single(account.Children, c => c.TemplateID == Templates.LabelList.TemplateID);
            // The upload message carries the account GUID, the new item's id, its name and the
            // 104857600-byte limit.
            string upload = string.Format("ooyala:videoUpload(accId={0},videoId={1},name=Inserted video,maxFileSize=104857600,type=0)", account.ID.Guid, video.ID);
            Assert.Equal(upload, page.ClientResponse.Commands.Single(c => c.Command == "message").Value);
            // The video stays hidden, with no embed code, until its upload is done.
            Assert.True(video.Appearance.Hidden);
            Assert.Equal(string.Empty, video[Templates.MediaElement.Embed]);
        }

        [Fact]
        public void DeleteRemovesAnAssetAndALabelInTheServiceAndFromTheCrossLists()
        {
            Label parent = Temporary(service.CreateLabel("Parent"));
            Label child = Temporary(service.CreateLabel("Child", parent.ID));
            Channel first = Temporary(service.CreateChannel("First", string.Empty));
            Channel second = Temporary(service.CreateChannel("Second", string.Empty));
            service.ReAssignMultipleLabels(first.EmbedCode, new List<string> { child.ID });
            // Both channels carry the child label, so deleting one channel and then the label must
            // also clean the other channel's lists.
            service.ReAssignMultipleLabels(second.EmbedCode, new List<string> { child.ID });
            Item account = NewAccount(OoyalaServer.Key, OoyalaServer.Secret);
            RunAgent(account);
            Item firstItem = Asset(account, first.EmbedCode), secondItem = Asset(account, second.EmbedCode), childItem = LabelItem(account, child.ID);

            // "no" to the confirm keeps the item.
            Assert.Equal("confirm", Delete(firstItem, "no").ClientResponse.Commands[0].Command);
            Assert.NotNull(Master.GetItem(firstItem.ID));
            Delete(firstItem, "yes");
            Delete(childItem, "yes");

            Assert.Null(Master.GetItem(firstItem.ID));
            Assert.Null(Master.GetItem(childItem.ID));
            Assert.DoesNotContain(service.GetAllMedia(), m => m.EmbedCode == first.EmbedCode);
            Assert.Null(service.GetAllLabels().FindLabelByID(child.ID));
            // The remaining channel loses the deleted label from its labels list.
            Assert.Equal(string.Empty, Master.GetItem(secondItem.ID)[Templates.MediaElement.LabelsList]);
            // Once the child label is gone, the parent label no longer lists the remaining
            // channel.
            Assert.DoesNotContain(secondItem.ID.ToString(), LabelItem(account, parent.ID)[Templates.Label.AssetsList]);
        }

        [Fact]
        public void UploadLimitFollowsTheWebConfig()
        {
            string file = Path.Combine(Environment.GetEnvironmentVariable("SITECORE_WEBROOT"), "web.config");
            string original = File.ReadAllText(file);
            try
            {
                // A limit of 2000000 bytes comes back as is.
                File.WriteAllText(file, original.Replace("maxAllowedContentLength=\"104857600\"", "maxAllowedContentLength=\"2000000\""));
                Assert.Equal(2000000, Sitecore.Ooyala.Manager.ConfigurationManager.GetMaxFileSize());
                // 4294967295 does not fit in an int, so the limit is capped at int.MaxValue.
                File.WriteAllText(file, original.Replace("maxAllowedContentLength=\"104857600\"", "maxAllowedContentLength=\"4294967295\""));
                Assert.Equal(int.MaxValue, Sitecore.Ooyala.Manager.ConfigurationManager.GetMaxFileSize());
            }
            finally
            {
                // Restores web.config even when an assertion fails.
                File.WriteAllText(file, original);
            }
        }

        [Theory]
        [InlineData("other-key", OoyalaServer.Secret, false, "API Key is Incorrect or connection with Ooyala server is broken!")]
        [InlineData(OoyalaServer.Key, "other-secret", false, "API Secret is Incorrect!")]
        [InlineData("unreachable-key", OoyalaServer.Secret, false, "API Key is Incorrect or connection with Ooyala server is broken!")]
        [InlineData(OoyalaServer.Key, "", false, "API Key or API Secret is Empty!")]
        [InlineData(OoyalaServer.Key, OoyalaServer.Secret, true, "This Account is already exist!")]
        public void AgentRefusesAnAccountWithItsMessage(string key, string secret, bool duplicate, string message)
        {
            // The check of the key "unreachable-key" finds no server: its connection is refused.
            WebRequest.RegisterPrefix(Sitecore.Ooyala.Provider.Settings.APIBaseUrl + "/v2/assets?api_key=unreachable-key", new Unreachable());
            // In the duplicate case a second account gets the same key and secret, and the first
            // account's job is the one that fails.
            Item account = NewAccount(key, secret);
            if (duplicate)
                NewAccount(key, secret);

            Job job = RunAgent(account);

            // A refused account fails its job, ends with its message and gets no children.
            Assert.True(job.Status.Failed);
            Assert.Equal(message, job.Status.Messages.Last());
            Assert.False(Master.GetItem(account.ID).HasChildren);
        }

        private class Unreachable : IWebRequestCreate
        {
            /// <summary>
            /// Every request under the registered prefix goes to port 1 on loopback, where the
            /// connection is refused.
            /// </summary>
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateHttp("http://127.0.0.1:1/");
            }
        }

        public void Dispose()
        {
            // Read again from master, since the held item may be stale.
            foreach (Item account in accounts)
                Master.GetItem(account.ID).Delete();
            // Runs in the order the actions were registered.
            foreach (Action action in cleanUp)
                action();
        }

        private T Temporary<T>(T created)
        {
            var media = created as MediaObject;
            var label = created as Label;
            var player = created as Player;
            cleanUp.Add(() =>
            {
                // Media and labels are deleted only while they are still in the service, since a
                // test may delete them itself; players are always deleted.
                if (media != null && service.GetAllMedia().Any(m => m.EmbedCode == media.EmbedCode))
                    service.Delete(media.EmbedCode);
                if (label != null && service.GetAllLabels().FindLabelByID(label.ID) != null)
                    service.DeleteLabel(label.ID);
                if (player != null)
                    players.Delete(player.ID);
            });
            // Returns the object unchanged, so that making and registering it fit in one
            // expression.
            return created;
        }

        private Video Upload(string name)
        {
            var done = new ManualResetEventSlim();
            // Each call adds another handler to the shared manager.
            service.UploadCompleted += (sender, e) => done.Set();
            // The upload is 16 zero bytes named clip.mp4.
            Video video = service.BeginUploadVideo(name, string.Empty, "clip.mp4", new MemoryStream(new byte[16]));
            // Waits at most 10 seconds for the completion event.
            done.Wait(TimeSpan.FromSeconds(10));
            return video;
        }

        private Item NewAccount(string key, string secret)
        {
            // A GUID in the name keeps accounts apart.
            Item account = Master.GetItem(OoyalaIDs.Items.MediaLibrary).Add("Account " + Guid.NewGuid().ToString("N"), new TemplateID(Templates.Account.TemplateID));
            using (new EditContext(account))
            {
                account[Templates.Account.ApiKey] = key;
                account[Templates.Account.ApiSecret] = secret;
            }
            accounts.Add(account);
            return account;
        }

        /// <summary>One run of the configured agent; the job of the account, once it is done.</summary>
        private static Job RunAgent(Item account)
        {
            // The agent is built from its shipped scheduling config node, so the test runs it as
            // configured.
            XmlNode node = Factory.GetConfigNode("scheduling/agent[@type='Sitecore.Ooyala.SyncManager, Sitecore.Ooyala']");
            object agent = Factory.CreateObject(node, true);
            // The node's method attribute names the method that the scheduler calls.
            agent.GetType().GetMethod(node.Attributes["method"].Value).Invoke(agent, null);
            // The agent works on each account in a job named "LoadSyncProcess_" plus the account's
            // GUID.
            Job job = JobManager.GetJob("LoadSyncProcess_" + account.ID.Guid);
            Assert.True(Eventually(() => job.IsDone));
            return job;
        }

        private static bool Eventually(Func<bool> condition)
        {
            // Up to 400 checks 50 ms apart (about 20 seconds), then one last check whose result is
            // returned.
            for (int i = 0; i < 400 && !condition(); i++)
                Thread.Sleep(50);
            return condition();
        }

        private static Item Asset(Item account, string embedCode)
        {
            // Searches all of the account's descendants and returns null when none carries the
            // embed code.
            return Master.GetItem(account.ID).Axes.GetDescendants().FirstOrDefault(i => i[Templates.MediaElement.Embed] == embedCode);
        }

        private static Item LabelItem(Item account, string labelId)
        {
            // Single: exactly one label item with that id must exist.
            return Master.GetItem(account.ID).Axes.GetDescendants().Single(i => i.TemplateID == Templates.Label.TemplateID && i[Templates.Label.ID] == labelId);
        }

        private static void Save(Item item, params object[] fieldsAndValues)
        {
            // No answers are queued; posting the current revision avoids the overwrite confirm.
            Client().Start("saveUI", Posted(item, item[FieldIDs.Revision], fieldsAndValues));
        }

        /// <summary>What the content editor posts to save the item: its revision and field values.</summary>
        private static SaveArgs Posted(Item item, string revision, params object[] fieldsAndValues)
        {
            var fields = new List<SaveArgs.SaveField>();
            // Alternating field ID and string value; an odd count throws on the last pair.
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                fields.Add(new SaveArgs.SaveField { ID = (ID)fieldsAndValues[i], Value = (string)fieldsAndValues[i + 1] });
            // One item, in its own language and version.
            return new SaveArgs(new[] { new SaveArgs.SaveItem { ID = item.ID, Language = item.Language, Version = item.Version, Revision = revision, Fields = fields.ToArray() } });
        }

        private static Item Insert(Item parent, ID template, string name)
        {
            ClientPage page;
            return Insert(parent, template, name, out page);
        }

        private static Item Insert(Item parent, ID template, string name, out ClientPage page)
        {
            // The answer "template,name" replies to the pipeline's prompt.
            page = Client(template + "," + name);
            var parameters = new NameValueCollection { { "database", "master" }, { "id", parent.ID.ToString() }, { "language", "en" } };
            page.Start("uiAddFromTemplate", parameters);
            // The pipeline stores the new item's id in resultId.
            return Master.GetItem(parameters["resultId"]);
        }

        private static ClientPage Delete(Item item, string answer)
        {
            ClientPage page = Client(answer);
            // The item is given by id; the answer replies to the delete confirm.
            page.Start("uiDeleteItems", new NameValueCollection { { "database", "master" }, { "items", item.ID.ToString() } });
            return page;
        }

        private static ClientPage Client(params string[] answers)
        {
            // Answers are dequeued in order as the pipeline asks.
            var page = new ClientPage { IsEvent = true };
            foreach (string answer in answers)
                page.Answers.Enqueue(answer);
            // Also made the context's page, so the pipelines find it.
            return Context.ClientPage = page;
        }
    }
}
