/*
 * Drives the Ooyala module's editor side inside the test process: Sheer UI pipelines, XML dialogs,
 * content editor field rendering, page editor commands, rule actions and the installer post-step.
 * The constructor sets the shell site, the admin user and an event client page. It then builds a
 * fresh account item with two players, a media folder and one video bound to the seeded embed code
 * video-goal; Dispose deletes that account and any channels made in the service. Dialog fakes an
 * HttpContext, loads a named XmlControl and posts back messages, returning the client commands as
 * strings. Tests in the "Ooyala API" collection share the server fixture and do not run in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Install.Framework;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;
using Sitecore.Pipelines;
using Sitecore.Rules;
using Sitecore.Security.Accounts;
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.Shell.Applications.ContentEditor.Pipelines.RenderContentEditor;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Web.UI.Sheer;
using Sitecore.Web.UI.XmlControls;
using Xunit;
using OoyalaIDs = Sitecore.Ooyala.IDs;
using Templates = Sitecore.Ooyala.Templates;

namespace Backend.Tests
{
    /// <summary>
    /// Sitecore.Ooyala's editor side through the shipped config: the upload form that a new video opens, the dialogs, field
    /// types, the page editor's insert of the player rendering, rule actions and the post-step, on an
    /// account of the test server that each test makes and removes.
    /// </summary>
    [Collection("Ooyala API")]
    public class OoyalaEditorTests : IDisposable
    {
        /// <summary>
        /// The player rendering that the page editor test adds, for which the insert wizard is
        /// expected to open.
        /// </summary>
        private const string PlayerRendering = "{3566D48A-EC0C-491C-A36F-A210A5C48D75}";
        private readonly MediaManager service;
        /// <summary>
        /// player ends up as the last player added, "Dark Player".
        /// </summary>
        private readonly Item account, media, video, player;
        /// <summary>
        /// Embed codes of channels made in the service, deleted in Dispose.
        /// </summary>
        private readonly List<string> channels = new List<string>();

        public OoyalaEditorTests(OoyalaServer server)
        {
            Context.SetActiveSite("shell");
            // The second argument marks the user as authenticated.
            Context.User = User.FromName("sitecore\\admin", true);
            Context.ClientPage = new ClientPage { IsEvent = true };
            service = new MediaManager { Account = server.Account };
            // A GUID in the name keeps each test's account apart from the others and from
            // leftovers.
            account = Master.GetItem(OoyalaIDs.Items.MediaLibrary).Add("Account " + Guid.NewGuid().ToString("N"), new TemplateID(Templates.Account.TemplateID));
            Item players = account.Add("Media Players", new TemplateID(Templates.PlayerList.TemplateID));
            media = account.Add("Media Content", new TemplateID(Templates.MediaContent.TemplateID));
            using (new EditContext(account))
            {
                account[Templates.Account.ApiKey] = OoyalaServer.Key;
                account[Templates.Account.ApiSecret] = OoyalaServer.Secret;
            }
            // Each entry is "name|player id": the item gets the name, and its ID field gets the
            // service's player id.
            foreach (string name in new[] { "Default Player|player-default", "Dark Player|player-dark" })
                Edit(player = players.Add(name.Split('|')[0], new TemplateID(Templates.Player.TemplateID)), Templates.Player.ID, name.Split('|')[1]);
            // "Lighthouse " is 11 characters, so Name.Substring(11) yields the GUID alone, which
            // the dialog tests use as the search term.
            video = Asset(Templates.Video.TemplateID, "video-goal", "live", "Lighthouse " + Guid.NewGuid().ToString("N"));
        }

        private static Database Master
        {
            get { return Database.GetDatabase("master"); }
        }

        [Fact]
        public void InsertingAVideoOpensTheUploadFormOfItsAccount()
        {
            var page = new ClientPage { IsEvent = true };
            // Answers the pipeline's prompt for template and name, in the form "template id,name".
            page.Answers.Enqueue(Templates.Video.TemplateID + ",New video");
            Context.ClientPage = page;
            var parameters = new NameValueCollection { { "database", "master" }, { "id", media.ID.ToString() }, { "language", "en" } };

            // The pipeline writes the new item's id back into parameters["resultId"], used below.
            page.Start("uiAddFromTemplate", parameters);

            // The upload form gets the account's GUID, the new item's id URL-encoded, the name
            // with its space as "+", and the 104857600-byte limit that web.config sets.
            string form = string.Format("/sitecore modules/shell/Ooyala/UploadVideo.aspx?accId={0}&videoId={1}&name=New+video&maxFileSize=104857600&type=0", account.ID.Guid, HttpUtility.UrlEncode(parameters["resultId"]));
            // Other commands may come before or after; the last dialog command is the upload form.
            Assert.Equal(form, page.ClientResponse.Commands.Last(c => c.Command == "dialog").Value);
        }

        [Fact]
        public void InsertAssetDialogSearchesTheAssetsAndReturnsThePlayersIframe()
        {
            // The same posted values go with every postback: the search text and the size the
            // player should get.
            var posted = new NameValueCollection { { "SearcherBox", video.Name.Substring(11) }, { "PlayerWidth", "480" }, { "PlayerHeight", "270" } };

            // Three postbacks (search, pick the result, OK), each producing one command.
            string[] response = Dialog("Ooyala.InsertAsset", "?la=en", posted, "SearcherBox.Search()", "ItemSelected(\"" + video.ID + "\")", "OK");

            Assert.Equal("setinnerhtml: <div><a href=\"#\" onclick=\"javascript:return scForm.postEvent(this,event,'ItemSelected(&quot;" + video.ID + "&quot;)')\">" + video.Name + "</a></div> (id SearcherBox_Results)", response[0]);
            // The preview uses a fixed small player: 275×210 inside a 280×215 frame.
            Assert.StartsWith("setinnerhtml: <iframe width='280px' style='padding:0; border:none;' height='215px' src='/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?height=210&width=275&embedCode=video-goal'></iframe>", response[1]);
            // The inserted frame is 5 px larger each way than the chosen size, so 480×270 gives
            // 485×275; scClose returns it to the editor.
            Assert.Equal("eval: scClose(\"<iframe scrolling='no' width='485px' height='275px' style='padding:0; border:none' src='/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?height=270&width=480&embedCode=video-goal'></iframe>\")", response[2]);
        }

        [Fact]
        public void SelectPlayerDialogShowsTheServicesPlayerAndSetsTheChosenOne()
        {
            // A channel made in the service for this test so that its player can be changed;
            // Channel() records it for deletion.
            Item channel = Asset(Templates.Channel.TemplateID, Channel(), "live", "Channel");
            string preselected = null;

            // The callback runs after Load and before any postback, reading the bound value of the
            // players control, i.e. the player that the dialog preselects.
            string[] response = Dialog("Ooyala.SelectPlayerRendering", "?id=" + channel.ID, new NameValueCollection { { "players", "player-dark" } }, c => preselected = c.Bound.Single(b => b.ID == "players").Value, "OK");

            // A new channel starts on the service's default player.
            Assert.Equal("player-default", preselected);
            Assert.Equal(new[] { "closewindow: " }, response);
            // Reads back from the service that OK set the chosen player.
            Assert.Equal("player-dark", service.GetPlayerID(channel[Templates.MediaElement.Embed]));
        }

        [Theory]
        [InlineData("live", "<select id=\"FIELDB4F37E73EF72487A957A58983B8A14C2_1000\"><option selected=\"selected\">live</option><option>paused</option></select>", "<button id=\"FIELD3A1A689DFA1141739A82E70F4B736B80\" width=\"90\">Edit Video</button>")]
        [InlineData("uploading", "<input id=\"FIELDB4F37E73EF72487A957A58983B8A14C2_1000\" style=\"background:Transparent\" readonly=\"readonly\" value=\"uploading\" />", "<button id=\"FIELD3A1A689DFA1141739A82E70F4B736B80\" disabled=\"disabled\" width=\"90\">Edit Video</button>")]
        public void FieldTypesRenderByTheStatusOfTheVideo(string status, string statusControl, string editButton)
        {
            // Status live offers a choice list and enables Edit Video; uploading shows read-only
            // text and disables the button.
            Edit(video, Templates.MediaElement.Status, status);
            // The default-player flag renders as a disabled, checked checkbox.
            Edit(player, Templates.Player.IsDefault, "1");
            // A non-event page, as on a first render of the content editor.
            Context.ClientPage = new ClientPage();
            var parent = new PlaceHolder();
            foreach (Item item in new[] { video, player })
                CorePipeline.Run("renderContentEditor", new RenderContentEditorArgs { Item = Master.GetItem(item.ID), Parent = parent, EditorFormatter = new EditorFormatter() });
            var html = new StringWriter();
            parent.RenderControl(new HtmlTextWriter(html));

            Assert.Contains(statusControl, html.ToString());
            Assert.Contains(editButton, html.ToString());
            // The preview frame for the video's embed code, its ampersands HTML-encoded inside the
            // attribute.
            Assert.Contains("<iframe id=\"FIELD8ADC26F3D3A049118B6AB13F9B981700\" width=\"340\" height=\"240\" src=\"/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?height=240&amp;width=340&amp;embedCode=video-goal\"></iframe>", html.ToString());
            Assert.Contains("<input id=\"FIELD4C9FA990B2074E5A976C6D7803E1F980_text\" style=\"background:Transparent\" readonly=\"readonly\" value=\"video-goal\" />", html.ToString());
            Assert.Contains("<input type=\"checkbox\" id=\"FIELDD01736E14E834716BEFAC152804B4335_1001\" disabled=\"disabled\" style=\"background:Transparent\" checked=\"checked\" />", html.ToString());
        }

        [Fact]
        public void EditButtonOpensTheMetadataOfTheAssetWhichPostsItsPairs()
        {
            Item channel = Asset(Templates.Channel.TemplateID, Channel(), "live", "Channel");
            // Metadata is stored as "{key},{value}" pairs joined by "|".
            Edit(video, Templates.MediaElement.CustomMetadata, "{team},{Blue}|{season},{2024}");
            Edit(channel, Templates.MediaElement.CustomMetadata, "{team},{Green}");
            // The button is built by its type name and driven through its non-public OnLoad and
            // DoClick, as a click in the content editor would drive it.
            object button = Activator.CreateInstance(Type.GetType("Sitecore.Ooyala.FieldTypes.EditMediaElementButton, Sitecore.Ooyala"));
            button.GetType().GetProperty("ItemID").SetValue(button, channel.ID.ToString());
            Context.ClientPage = new ClientPage();
            button.GetType().GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
            button.GetType().GetMethod("DoClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { new Message("click") });
            // The click yields exactly one command, whose value is the editor's URL.
            string url = Context.ClientPage.ClientResponse.Commands.Single().Value;

            // Only the query part is passed on; season is changed and team is left alone.
            string[] response = Dialog("MediaElementEditor", url.Substring(url.IndexOf('?')), new NameValueCollection { { "MetadataInput_season", "2025" } }, "OK");

            Assert.Equal("/sitecore/shell/default.aspx?xmlcontrol=MediaElementEditor&id=" + HttpUtility.UrlEncode(channel.ID.ToString()), url);
            // The team input starts empty, and its autocomplete lists the team values used across
            // the account's assets, in either order.
            Assert.Matches("<label id=\"MetadataLabel_team\" class=\"label\">team</label><input id=\"MetadataInput_team\" class=\"metadata-input\" value=\"\" /><div id=\"autocompleteContent_team\" class=\"None\">(Blue,Green,|Green,Blue,)</div>", response[0]);
            // Team keeps its stored value, season takes the posted one, and the stored pair order
            // is kept.
            Assert.Equal("{team},{Green}|{season},{2025}", Master.GetItem(channel.ID)[Templates.MediaElement.CustomMetadata]);
            // The service's metadata for the channel matches; sorting makes the check independent
            // of order.
            Assert.Equal(new[] { "season=2025", "team=Green" }, service.GetMetadata(channel[Templates.MediaElement.Embed]).Select(p => p.Key + "=" + p.Value).OrderBy(p => p));
        }

        [Fact]
        public void PlayerRenderingTakesTheVideoAndTheSizeChosenInItsWizard()
        {
            Item page = Master.GetItem("/sitecore/content/Home").Add("Page " + Guid.NewGuid().ToString("N"), new TemplateID(TemplateIDs.Folder));
            var context = new CommandContext(new[] { page });
            // A different rendering, showing that an ordinary one opens the datasource dialog
            // instead of the wizard.
            context.Parameters["rendering"] = "{431045A1-3F48-418E-83C3-A992C6A1C675}";
            context.Parameters["placeholder"] = "main";
            CommandManager.GetCommand("webedit:addrendering").Execute(context);
            string root = Environment.GetEnvironmentVariable("SITECORE_WEBROOT");
            // A first player rendering, added with its datasource given directly, without the
            // wizard.
            SearchTests.RunHost(root, "command", "webedit:addrendering", page.ID.ToString(), "rendering=" + PlayerRendering, "placeholder=main", "datasource=" + video.ID);

            // A second one added through the wizard's events: search, pick the video, set 640×360,
            // then OK; the output is the dialog that the command opened.
            string insert = SearchTests.RunHost(root, "command", "webedit:addrendering", page.ID.ToString(), "rendering=" + PlayerRendering, "placeholder=main", "SearcherBox=" + video.Name.Substring(11), "--event", "SearcherBox.Search()", "--event", "ItemSelected(\"" + video.ID + "\")", "PlayerWidth=640", "PlayerHeight=360", "--ok");

            Assert.StartsWith("/sitecore/shell/default.aspx?xmlcontrol=Sitecore.Shell.Applications.Dialogs.SelectRenderingDatasource&", Context.ClientPage.ClientResponse.Commands.Single().Value);
            Assert.StartsWith("dialog: /sitecore/shell/default.aspx?xmlcontrol=InsertPlayerWizard&", insert);
            // Both renderings sit in the main placeholder with the video as datasource; only the
            // one from the wizard carries Width and Height.
            Assert.Matches("<r uid=\"[^\"]+\" s:id=\"" + PlayerRendering + "\" s:ph=\"main\" s:ds=\"" + video.ID + "\" /><r uid=\"[^\"]+\" s:id=\"" + PlayerRendering + "\" s:ph=\"main\" s:ds=\"" + video.ID + "\" s:par=\"Width=640&amp;Height=360\" /></d></r>", SearchTests.RunHost(root, "items", page.ID.ToString()));
            Master.GetItem(page.ID).Delete();
        }

        [Theory]
        [InlineData("Create bucket", "", "Is Bucket", "1")]
        [InlineData("Set field value", "FieldName=Description|Value=Open air", "Description", "Open air")]
        public void RuleActionsChangeTheItem(string action, string property, string field, string value)
        {
            Item definition = Master.GetItem("/sitecore/system/Settings/Rules/Definitions/Elements/Ooyala/" + action);
            // The definition's Type names the generic action without its arity, so "`1" is
            // inserted after the class name, before the assembly name, and the type is closed over
            // RuleContext.
            Type type = Type.GetType(Regex.Replace(definition["Type"], "^([^,]+)", "$1`1"), true).MakeGenericType(typeof(RuleContext));
            object rule = Activator.CreateInstance(type);
            // Property assignments come as "Name=Value" joined by "|"; an empty string sets none.
            foreach (string assignment in property.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                type.GetProperty(assignment.Split('=')[0]).SetValue(rule, assignment.Split('=')[1]);

            // Apply edits the item, so the item is put into editing first.
            video.Editing.BeginEdit();
            type.GetMethod("Apply").Invoke(rule, new object[] { new RuleContext { Item = video } });
            // Ends the edit only when the action left it open.
            if (video.Editing.IsEditing)
                video.Editing.EndEdit();

            Assert.Equal(value, Master.GetItem(video.ID)[field]);
        }

        [Fact]
        public void PostStepImportsTheTranslationsAndMakesTheTemplatesBucketable()
        {
            // The post-step reads translations from this folder under the web root.
            string folder = Path.Combine(Environment.GetEnvironmentVariable("SITECORE_WEBROOT"), "temp", "SPIF translations");
            Directory.CreateDirectory(folder);
            // One phrase: the display name of the live status item, with English and Danish
            // values.
            File.WriteAllText(Path.Combine(folder, "ooyala.xml"), "<sitecore><phrase path=\"/sitecore/system/Modules/Ooyala/Status Types/live\" key=\"live\" itemid=\"{00700003-0000-4000-8000-000000000003}\" fieldid=\"__Display name\"><en>Live</en><da>Direkte</da></phrase></sitecore>");

            ((IPostStep)Activator.CreateInstance(Type.GetType("Sitecore.Ooyala.Installer.PostStepActions, Sitecore.Ooyala"))).Run(null, new NameValueCollection());

            // The English value becomes the display name.
            Assert.Equal("Live", Master.GetItem("{00700003-0000-4000-8000-000000000003}").DisplayName);
            // Both media templates are marked bucketable.
            Assert.Equal(new[] { "1", "1" }, new[] { Templates.Video.TemplateID, Templates.Channel.TemplateID }.Select(id => Master.GetItem(id)["Bucketable"]));
            // The media folder template's standard values make new media folders buckets.
            Assert.Equal("1", Master.GetTemplate(Templates.MediaContent.TemplateID).StandardValues["Is Bucket"]);
        }

        public void Dispose()
        {
            // Deleting the account also removes its players, media folder and video.
            Master.GetItem(account.ID).Delete();
            // Channels made in the service are removed there as well.
            channels.ForEach(service.Delete);
        }

        private string Channel()
        {
            // A new channel in the service; its embed code is recorded for Dispose.
            string embed = service.CreateChannel("Editor channel", string.Empty).EmbedCode;
            channels.Add(embed);
            return embed;
        }

        private Item Asset(ID template, string embed, string status, string name)
        {
            // Created under this test's media folder, so it belongs to this test's account.
            Item asset = media.Add(name, new TemplateID(template));
            Edit(asset, Templates.MediaElement.Embed, embed);
            Edit(asset, Templates.MediaElement.Status, status);
            Edit(asset, Templates.MediaElement.Name, name);
            // Read back from master so the caller sees the saved fields.
            return Master.GetItem(asset.ID);
        }

        private static void Edit(Item item, ID field, string value)
        {
            // EditContext ends the edit when disposed, which saves the value.
            using (new EditContext(item))
                item[field] = value;
        }

        private static string[] Dialog(string name, string query, NameValueCollection posted, params string[] messages)
        {
            return Dialog(name, query, posted, null, messages);
        }

        /// <summary>The dialog's first request on its URL, then a postback of each message with the posted values; what went to the browser.</summary>
        private static string[] Dialog(string name, string query, NameValueCollection posted, Action<XmlControl> loaded, params string[] messages)
        {
            // Mono reads System.Net's settings through ASP.NET's configuration once a request is set: read them first.
            WebRequest.Create("http://127.0.0.1/");
            // A fake request to the shell page with xmlcontrol=name plus the caller's query
            // without its leading "?"; the response text is discarded.
            HttpContext.Current = new HttpContext(new HttpRequest(string.Empty, "http://127.0.0.1/sitecore/shell/default.aspx", "xmlcontrol=" + name + "&" + query.TrimStart('?')), new HttpResponse(TextWriter.Null));
            try
            {
                // A fresh page collects only this dialog's commands.
                ClientPage page = Context.ClientPage = new ClientPage();
                XmlControl control = ControlFactory.GetControl(name);
                // Load stands for the first request; each message after it is a postback.
                control.Load();
                if (loaded != null)
                    loaded(control);
                foreach (string message in messages)
                    control.PostBack(posted, message);
                // Each command as "command: value", in the order sent.
                return page.ClientResponse.Commands.Select(c => c.ToString()).ToArray();
            }
            finally
            {
                // Cleared even when the dialog throws, so later code does not run with this fake
                // context.
                HttpContext.Current = null;
            }
        }
    }
}
