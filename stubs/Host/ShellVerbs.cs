// Stand-in for the host's shell (continued): the content editor's commands and operations, run as the
// editor runs them (a client event on a Sheer client page, client pipelines from the configuration),
// with the browser's answers given on the command line; and a request of the web site.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore;
using Sitecore.Data.Items;
using Sitecore.Pipelines;
using Sitecore.Pipelines.HttpRequest;
using Sitecore.Pipelines.Save;
using Sitecore.Security.Accounts;
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.Shell.Applications.ContentEditor.Pipelines.RenderContentEditor;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Web;
using Sitecore.Web.UI.Sheer;

namespace Host
{
    public static partial class Program
    {
        private static int ShellVerb(string verb, string[] args)
        {
            if (verb == "request")
                return Request(args[0]);
            string path = verb == "command" ? args[1] : args[0];
            Item item = Context.ContentDatabase.GetItem(path);
            if (item == null)
                return NotFound(path);
            if (verb == "editor")
                return Editor(item);
            var values = new NameValueCollection();
            int printed = 0;
            ClientPage page = StartClient(args.Skip(verb == "add" ? 3 : verb == "command" ? 2 : 1), values);
            var parameters = new NameValueCollection { { "database", item.Database.Name }, { "id", item.ID.ToString() }, { "items", item.ID.ToString() }, { "language", item.Language.Name } };
            switch (verb)
            {
                case "command":
                    Command command = CommandManager.GetCommand(args[0]);
                    if (command == null)
                        return NotFound("command " + args[0]);
                    var context = new CommandContext(new[] { item });
                    context.Parameters.Add(values);
                    page.ClientRequest.Form.Add(values);
                    if (args.Any(a => a == "--event" || a == "--ok" || a == "--cancel"))
                        page.RunDialog = url => RunDialog(page, url, args.Skip(2), ref printed);
                    CommandState state = command.QueryState(context);
                    if (state == CommandState.Enabled)
                        command.Execute(context);
                    else
                        Console.WriteLine("state: " + state);
                    break;
                case "add":
                    Item template = Context.ContentDatabase.GetItem(args[1]);
                    if (template == null)
                        return NotFound(args[1]);
                    var answers = new[] { template.ID + "," + args[2] }.Concat(page.Answers).ToList();
                    page.Answers.Clear();
                    answers.ForEach(page.Answers.Enqueue);
                    page.Start("uiAddFromTemplate", parameters);
                    break;
                case "save":
                    // __Revision=R posts the revision that the editor loaded (by default the item's own).
                    var fields = values.AllKeys.Where(name => name != "__Revision").Select(name => new SaveArgs.SaveField { ID = FieldId(item, name), Value = values[name] }).ToArray();
                    page.Start("saveUI", new SaveArgs(new[] { new SaveArgs.SaveItem { ID = item.ID, Language = item.Language, Version = item.Version, Revision = values["__Revision"] ?? item[FieldIDs.Revision], Fields = fields } }));
                    break;
                case "delete":
                    page.Start("uiDeleteItems", parameters);
                    break;
            }
            Print(page, ref printed);
            if (!string.IsNullOrEmpty(parameters["resultId"]))
                Console.WriteLine("added: " + Context.ContentDatabase.GetItem(parameters["resultId"]).Paths.FullPath + " " + parameters["resultId"]);
            return 0;
        }

        /// <summary>A client page handling an event, with the --answer values as the browser's answers; the other arguments (k=v) go to values
        /// (--event, --ok and --cancel are for a dialog that a command opens, RunDialog).</summary>
        private static ClientPage StartClient(IEnumerable<string> args, NameValueCollection values)
        {
            var page = new ClientPage { IsEvent = true };
            Context.ClientPage = page;
            List<string> list = args.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == "--answer" && i + 1 < list.Count)
                    page.Answers.Enqueue(list[++i]);
                else if (list[i] == "--event" && i + 1 < list.Count)
                    i++;
                else if (list[i].Contains("="))
                    values[list[i].Substring(0, list[i].IndexOf('='))] = list[i].Substring(list[i].IndexOf('=') + 1);
                else if (list[i] != "--ok" && list[i] != "--cancel")
                    throw new ArgumentException("Expected k=v, --answer VALUE or a dialog's --event MESSAGE, --ok or --cancel: " + list[i]);
            }
            return page;
        }

        /// <summary>The browser's run of a dialog that a command opened (its URL): the dialog verb on it, with the
        /// values, events and button given to the command, in the command's request and session; the value that
        /// the dialog hands back, or null. What the command sent before is printed first.</summary>
        private static string RunDialog(ClientPage opener, string url, IEnumerable<string> args, ref int printed)
        {
            Print(opener, ref printed);
            HttpContext request = HttpContext.Current;
            Dialog(new[] { HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?') + 1))["xmlcontrol"], "http://127.0.0.1" + url }.Concat(args).ToArray());
            ClientCommand value = Context.ClientPage.ClientResponse.Commands.LastOrDefault(c => c.Command == "dialogvalue");
            Context.ClientPage = opener;
            HttpContext.Current = request;
            return value == null ? null : value.Value;
        }

        private static void Print(ClientPage page, ref int printed)
        {
            for (; printed < page.ClientResponse.Commands.Count; printed++)
                Console.WriteLine(page.ClientResponse.Commands[printed]);
        }

        private static Sitecore.Data.ID FieldId(Item item, string name)
        {
            var field = item.Fields[name];
            if (field == null)
                throw new ArgumentException("The item has no field " + name);
            return field.ID;
        }

        private static int Editor(Item item)
        {
            var parent = new PlaceHolder();
            CorePipeline.Run("renderContentEditor", new RenderContentEditorArgs { Item = item, Parent = parent, EditorFormatter = new EditorFormatter() });
            var writer = new StringWriter();
            parent.RenderControl(new HtmlTextWriter(writer));
            Console.WriteLine(writer);
            foreach (var tab in EditorTabs.GetTabs(item))
                Console.WriteLine("tab: {0} {1}", tab.Key, tab.Value);
            return 0;
        }

        private static int Request(string url)
        {
            HttpModule.StartRequest(url, User.Anonymous);
            Console.WriteLine("site: " + (Context.Site == null ? "none" : Context.Site.Name));
            Console.WriteLine(Context.Item == null ? "item: none" : "item: " + Context.Item.Paths.FullPath + " " + Context.Item.ID + " (" + Context.Item.Database.Name + ")");
            return 0;
        }
    }
}
