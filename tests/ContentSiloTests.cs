/*
 * Tests the content silo module in process, driving it the way the shell and the site do. Commands
 * and UI pipelines run against a ClientPage whose queued answers stand in for the user. The
 * renderContentEditor pipeline, the link provider and request handling are called directly. Most
 * tests make a new section with a random name under /sitecore/content/Home, so items and URLs from
 * other tests do not collide. Registered URLs are checked through IDTable entries with the
 * "SiloResolver" prefix and through item extensions such as RegisterUrl and GetSiloUrl.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore;
using Sitecore.Data;
using Sitecore.Data.IDTables;
using Sitecore.Data.Items;
using Sitecore.Links;
using Sitecore.Pipelines;
using Sitecore.Pipelines.Save;
using Sitecore.Security.Accounts;
using Sitecore.SharedSource.ContentSilo.Managers;
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.Shell.Applications.ContentEditor.Pipelines.RenderContentEditor;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Web;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Sheer;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Sitecore.SharedSource.ContentSilo content silo through its shipped include config, as the shell and the site run it.</summary>
    public class ContentSiloTests
    {
        /// <summary>
        /// Host template: silo items below an item based on it are filed into hashed folders and
        /// get URLs starting with that item's name.
        /// </summary>
        private static readonly ID SiloSection = new ID("{51100000-0000-4000-8000-000000000002}");
        /// <summary>
        /// Template of the silo items that these tests file and register.
        /// </summary>
        private static readonly ID News = new ID("{76B4D6A3-895E-40B1-BA9C-10E7F36D27AB}");

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts on the shell site as
        /// admin.
        /// </summary>
        public ContentSiloTests()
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
        /// A News item added through the dialog lands under three folders named after the first
        /// three characters of its short ID and triggers a timer command carrying its id. A Folder
        /// lands directly under the section and triggers no timer.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void InsertUnderSiloHostFilesSiloItemsIntoHashedFolders(bool siloItem)
        {
            Item section = NewSection();
            ID template = siloItem ? News : TemplateIDs.Folder;
            // The queued answer has the form "templateId,name", which the add-from-template dialog
            // consumes.
            ClientPage page = Client(template + ",Big News");
            var parameters = new NameValueCollection { { "database", "master" }, { "id", section.ID.ToString() }, { "language", "en" } };

            page.Start("uiAddFromTemplate", parameters);

            // After the pipeline runs, the new item's id is read back from resultId in the same
            // parameter collection.
            Item item = Master.GetItem(parameters["resultId"]);
            string hash = item.ID.ToShortID().ToString();
            // For example, a short id starting "AB1" gives "/A/B/1".
            string folders = siloItem ? string.Format("/{0}/{1}/{2}", hash[0], hash[1], hash[2]) : string.Empty;
            Assert.Equal(section.Paths.FullPath + folders + "/Big News", item.Paths.FullPath);
            Assert.Equal(siloItem, page.ClientResponse.Commands.Any(c => c.Command == "timer" && c.Value.Contains(item.ID.ToString())));
        }

        [Fact]
        public void SavingSiloItemRegistersItsUrlAndDeletingRemovesIt()
        {
            Item section = NewSection();
            Item item = section.Add("My Story", new TemplateID(News));
            // Saves a title through saveUI. This registers "/" plus the lowercased section name
            // plus "/my story"; the space is kept and the name is lowercased.
            var save = new SaveArgs(new[] { new SaveArgs.SaveItem { ID = item.ID, Fields = new[] { new SaveArgs.SaveField { ID = item.Fields["title"].ID, Value = "Title" } } } });

            Client().Start("saveUI", save);
            Assert.Equal(item.ID, IDTable.GetID("SiloResolver", "/" + section.Name.ToLower() + "/my story").ID);

            // The "yes" answer confirms the delete, which must also drop the item's SiloResolver
            // keys.
            Client("yes").Start("uiDeleteItems", new NameValueCollection { { "database", "master" }, { "items", item.ID.ToString() } });
            Assert.Null(Master.GetItem(item.ID));
            Assert.Empty(IDTable.GetKeys("SiloResolver", item.ID));
        }

        [Theory]
        [InlineData("/{0}/my%20story", true)]
        [InlineData("/{0}/another", false)]
        public void RequestForRegisteredSiloUrlResolvesItsItem(string url, bool resolves)
        {
            Item item = NewSiloItem("My Story");

            // Four Parent steps reach the section, because the item sits under three hashed
            // folders. The URL is built from the lowercased section name.
            HttpModule.StartRequest(string.Format(url, item.Parent.Parent.Parent.Parent.Name.ToLower()), User.Anonymous);

            // Context.Item is the resolved item, or null when no registered URL matches.
            Assert.Equal(resolves ? item.ID : null, Context.Item == null ? null : Context.Item.ID);
        }

        /// <summary>
        /// Case one is a new URL, which refreshes the item. Case two is blank, which gets an alert.
        /// Case three differs from the registered URL only in case and is refused, so the check
        /// ignores case. Case four has no leading slash and contains a space, so it is invalid. The
        /// literal answer "null" gets no reply. Every case except the first leaves the composed URL
        /// in place.
        /// </summary>
        [Theory]
        [InlineData("/{0}/fresh", "message: item:refresh", "/{0}/fresh")]
        [InlineData(" ", "alert: The name cannot be blank.", "/{0}/story")]
        [InlineData("/{0}/Story", "alert: Such URL is already registered.", "/{0}/story")]
        [InlineData("{0} story", "invalid: '{0} story' is not a valid URL.", "/{0}/story")]
        [InlineData("null", null, "/{0}/story")]
        public void SetUrlPromptsChecksAndRegistersUrlThatASaveKeeps(string answer, string reply, string url)
        {
            Item item = NewSiloItem("Story");
            string section = item.GetParentSection().Name.ToLower();

            string[] response = Run("silo:SetUrl", item, new NameValueCollection(), string.Format(answer, section));
            // The edit that follows checks that the URL set by the command survives a later save,
            // rather than being replaced by a recomposed one.
            item.Editing.BeginEdit();
            item["title"] = "Changed";
            item.Editing.EndEdit();

            // Finds the echoed answer and takes the next command as the reply; with nothing after
            // it, FirstOrDefault gives null.
            int answered = Array.IndexOf(response, "answer: " + string.Format(answer, section));
            Assert.Equal(reply == null ? null : string.Format(reply, section), response.Skip(answered + 1).FirstOrDefault());
            Assert.Equal(string.Format(url, section), item.GetSiloUrl());
        }

        [Fact]
        public void ResetUrlRegistersComposedUrlAgain()
        {
            Item item = NewSiloItem("Story");
            // Registers a hand-made URL first, so the reset has something to replace.
            item.RegisterUrl("/by-hand");

            string[] response = Run("silo:ResetUrl", item, new NameValueCollection());

            string url = "/" + item.GetParentSection().Name.ToLower() + "/story";
            Assert.Equal(new[] { "alert: Silo URL Registered: " + url }, response);
            // After the reset, the entry's CustomData is "False", while a URL set by hand shows as
            // True in the editor.
            Assert.Equal("False", IDTable.GetID("SiloResolver", url).CustomData);
        }

        /// <summary>
        /// With no open tabs, the command opens the viewer tab for the item's id, which {0} fills
        /// without braces. When the tab list already holds silo:OpenViewer, it only switches to
        /// that tab.
        /// </summary>
        [Theory]
        [InlineData("", "eval: scContent.showEditorTab('silo:OpenViewer', 'Silo Viewer', '/sitecore/shell/themes/standard/BusinessV2/16x16/data_view.png', '/sitecore modules/shell/silo/siloviewer.aspx?id=%7b{0}%7d&la=en&vs=1&db=master', 'SiloViewer', true)")]
        [InlineData("{{content}}|silo:OpenViewer", "eval: scContent.onEditorTabClick(null, null, 'SiloViewer')")]
        public void OpenViewerOpensOrSwitchesToTheViewerTab(string tabs, string eval)
        {
            Item item = NewSiloItem("Story");

            // string.Format with no arguments only turns the doubled braces into single ones.
            string[] response = Run("silo:OpenViewer", item, new NameValueCollection { { "scEditorTabs", string.Format(tabs) } });

            Assert.Equal(new[] { string.Format(eval, item.ID.ToString().Trim('{', '}')) }, response);
        }

        [Fact]
        public void EditorShowsSiloInfoAndSetsTheHostTemplatesRibbon()
        {
            Item item = NewSiloItem("Story");
            item.RegisterUrl("/by-hand");

            // Renders both the silo item and its section, so the info section is checked while the
            // section item is rendered too.
            string html = Render(item) + Render(item.GetParentSection());

            Assert.Contains("Silo Item Info", html);
            Assert.Contains(">/by-hand [Click here to change]</a>", html);
            Assert.Contains(">True [Click here to reset to default]</a>", html);
            // The host template's standard values must set __Ribbon to that id.
            Assert.Equal("{4EF90B7B-19B1-4118-8693-37A193B8E986}", new TemplateItem(Master.GetItem(SiloSection)).StandardValues["__Ribbon"]);
        }

        [Theory]
        [InlineData("Silo Info=0", true)]
        [InlineData("", false)]
        public void CollapsedSiloInfoRendersNoFieldsWhenCollapsedSectionsAreNotRendered(string collapsed, bool rendered)
        {
            // A new random user keeps these registry settings from reaching other tests.
            Context.User = User.FromName("sitecore\\editor" + Guid.NewGuid().ToString("N"), true);
            // Collapsed sections are not rendered. With "Silo Info=0" in the collapsed list the
            // fields appear; with an empty list they do not, yet the header is always there.
            Registry.SetString("/Current_User/UserOptions.ContentEditor.RenderCollapsedSections", "false");
            Registry.SetString("/Current_User/Content Editor/Sections/Collapsed", collapsed);

            string html = Render(NewSiloItem("Story"));

            Assert.Contains("Silo Item Info", html);
            Assert.Equal(rendered, html.Contains("Silo Url:"));
        }

        [Theory]
        [InlineData(true, "/{0}/story")]
        [InlineData(false, "/{1}")]
        public void SiloLinkProviderGivesSiloItemsTheirComposedUrl(bool siloItem, string url)
        {
            Item item = NewSiloItem("Story");
            item.RegisterUrl("/by-hand");
            Item section = item.GetParentSection();
            // Links are built for the website site, not the shell.
            Context.SetActiveSite("website");

            LinkProvider provider = LinkManager.Providers["silo"];

            // The silo item gets its composed URL even though "/by-hand" is registered, while the
            // section gets "/" plus its name in its original case.
            Assert.Equal(string.Format(url, section.Name.ToLower(), section.Name), provider.GetItemUrl(siloItem ? item : section, provider.GetDefaultUrlOptions()));
        }

        [Fact]
        public void SectionIsNearestAncestorOfAHostTemplateOrOneBasedOnIt()
        {
            Item templates = Master.GetItem("/sitecore/templates");
            Item derived = templates.Add("Derived Section " + Guid.NewGuid().ToString("N"), new TemplateID(TemplateIDs.Template));
            using (new EditContext(derived))
                derived[FieldIDs.BaseTemplate] = SiloSection.ToString();
            Item section = Master.GetItem("/sitecore/content/Home").Add("D" + Guid.NewGuid().ToString("N").Substring(0, 8), new TemplateID(derived.ID));
            Item folder = section.Add("Plain", new TemplateID(TemplateIDs.Folder)).Add("Deeper", new TemplateID(TemplateIDs.Folder));

            Item item = folder.Add("Story", new TemplateID(News));

            Assert.Equal(section.ID, item.GetParentSection().ID);
            // The composed URL leaves out the Plain and Deeper folders between the section and the
            // item.
            Assert.Equal("/" + section.Name.ToLower() + "/story", item.ComposeSiloUrl());
        }

        [Fact]
        public void DestinationFoldersAreMadeOnceForEachHashPrefix()
        {
            Item section = NewSection();

            // Both ids share the short-id prefix "AB1", so both map to the same A/B/1 folder.
            Item first = SiloManager.GetNewDestination(new ID("{AB100000-0000-4000-8000-000000000001}"), section);
            Item second = SiloManager.GetNewDestination(new ID("{AB100000-0000-4000-8000-000000000002}"), section);

            Assert.Equal(section.Paths.FullPath + "/A/B/1", first.Paths.FullPath);
            Assert.Equal(first.ID, second.ID);
            // The section has only one child, folder A, which shows the folders are reused rather
            // than made twice.
            Assert.Single(section.Children);
        }

        private static Item NewSection()
        {
            // An eight-character random suffix keeps section names, and so registered URL
            // prefixes, unique across tests.
            return Master.GetItem("/sitecore/content/Home").Add("S" + Guid.NewGuid().ToString("N").Substring(0, 8), new TemplateID(SiloSection));
        }

        /// <summary>A saved silo item in hashed folders of a new section, its composed URL registered.</summary>
        private static Item NewSiloItem(string name)
        {
            Item item = NewSection().Add(name, new TemplateID(News));
            // The edit ends when the context is disposed, and that is what registers the composed
            // URL.
            using (new EditContext(item))
                item["title"] = name;
            return item;
        }

        /// <summary>
        /// Queues the answers, marks the page as an event and installs it as Context.ClientPage,
        /// where commands and pipelines read their answers and write their responses.
        /// </summary>
        private static ClientPage Client(params string[] answers)
        {
            var page = new ClientPage { IsEvent = true };
            foreach (string answer in answers)
                page.Answers.Enqueue(answer);
            return Context.ClientPage = page;
        }

        /// <summary>
        /// Extra form values, such as scEditorTabs, go into the client request before the command
        /// runs. Checkmodified and input commands are filtered out, so only the replies and answer
        /// echoes remain.
        /// </summary>
        private static string[] Run(string command, Item item, NameValueCollection form, params string[] answers)
        {
            ClientPage page = Client(answers);
            page.ClientRequest.Form.Add(form);
            CommandManager.GetCommand(command).Execute(new CommandContext(new[] { item }));
            return page.ClientResponse.Commands.Select(c => c.ToString()).Where(c => !c.StartsWith("checkmodified") && !c.StartsWith("input")).ToArray();
        }

        /// <summary>
        /// Runs renderContentEditor into a PlaceHolder with a new EditorFormatter and returns the
        /// rendered HTML.
        /// </summary>
        private static string Render(Item item)
        {
            var parent = new PlaceHolder();
            CorePipeline.Run("renderContentEditor", new RenderContentEditorArgs { Item = item, Parent = parent, EditorFormatter = new EditorFormatter() });
            var writer = new StringWriter();
            parent.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }
    }
}
