// Stand-in for the host's shell. It loads the configuration and content of the web root that holds
// it (Website/bin/Host.exe), runs the initialize pipeline as the host does at start, then one verb,
// and prints what the modules' code produced.
using System;
using System.Linq;
using Sitecore;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Links;
using Sitecore.Pipelines;

namespace Host
{
    public static partial class Program
    {
        private const string Usage = @"usage: Host.exe VERB ...
  url ITEM [PROVIDER]     the URL that the link manager gives an item (path or ID) of the website site
  items PATH [DATABASE]   a subtree with the items' own field values (database master by default)
  command NAME ITEM [k=v ...] [--answer VALUE ...] [--event MESSAGE ...] [--ok|--cancel]
                          a shell command on an item (k=v: its parameters and posted form values);
                          prints what goes to the browser; each --answer replies to the next prompt;
                          a dialog that it opens runs as with dialog, its value answers the command
  add PARENT TEMPLATE NAME [--answer VALUE ...]   the content editor's insert (uiAddFromTemplate)
  save ITEM FIELD=VALUE ... [--answer VALUE ...]  the content editor's save (saveUI)
  delete ITEM [--answer VALUE ...]                the content editor's delete (uiDeleteItems)
  editor ITEM             the content editor's sections for an item (renderContentEditor) and its tabs
  request URL             httpRequestBegin for a URL of the web site: the item it resolves
  agent NAME              one run of a scheduled agent of <scheduling> (NAME: its class name)
  dialog NAME [?QUERY|URL] [ControlId=Value ...] [--event MESSAGE ...] [--ok|--cancel]
                          a Sheer dialog (XML control NAME) loaded on its URL, then each client
                          event, then OK or Cancel clicked, with the controls' posted values;
                          prints what goes to the browser
  field ITEM FIELD        the renderField pipeline's markup of a field
  install TYPE            runs an installer post-step (TYPE: its class, with its assembly)
  rte ITEM FIELD          the HTML that the rich-text editor keeps of a field, with its profile
  rebuild INDEX           rebuilds a search index (<search><configuration><indexes>) by its crawlers
  provider SECTION METHOD [ARG ...]   a method of the default provider of a module's provider section
  rule ACTION ITEM [Name=Value ...]   a rule action (its item) applied to an item, with its properties";

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            try
            {
                Context.SetActiveSite("shell");
                Context.User = Sitecore.Security.Accounts.User.FromName("sitecore\\admin", true);
                CorePipeline.Run("initialize", new PipelineArgs());
                switch (args[0])
                {
                    case "url":
                        return Url(args[1], args.Length > 2 ? args[2] : null);
                    case "items":
                        return Items(args[1], args.Length > 2 ? args[2] : "master");
                    case "command":
                    case "add":
                    case "save":
                    case "delete":
                    case "editor":
                    case "request":
                        return ShellVerb(args[0], args.Skip(1).ToArray());
                    case "agent":
                        return Agent(args[1]);
                    case "dialog":
                        return Dialog(args.Skip(1).ToArray());
                    case "field":
                        return RenderField(args[1], args[2]);
                    case "install":
                        return Install(args[1]);
                    case "rte":
                        return Rte(args[1], args[2]);
                    case "rebuild":
                        return Rebuild(args[1]);
                    case "rule":
                        return Rule(args[1], args[2], args.Skip(3).ToArray());
                    case "provider":
                        if (args.Length > 2)
                            return Provider(args[1], args[2], args.Skip(3).ToArray());
                        break;
                }
                Console.Error.WriteLine(Usage);
                return 2;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 1;
            }
            finally
            {
                WaitForJobs();
            }
        }

        private static int Url(string path, string providerName)
        {
            Context.SetActiveSite("website");
            Item item = Context.Database.GetItem(path);
            if (item == null)
                return NotFound(path);
            LinkProvider provider = providerName == null ? LinkManager.Provider : LinkManager.Providers[providerName];
            Console.WriteLine(provider.GetItemUrl(item, provider.GetDefaultUrlOptions()));
            return 0;
        }

        private static int Items(string path, string databaseName)
        {
            Item root = Database.GetDatabase(databaseName).GetItem(path);
            if (root == null)
                return NotFound(path);
            Print(root, 0);
            return 0;
        }

        private static void Print(Item item, int depth)
        {
            string indent = new string(' ', depth * 2);
            Console.WriteLine("{0}{1} {2} [{3}]", indent, item.Name, item.ID, item.TemplateName);
            foreach (var field in item.Fields.Where(f => f.HasValue))
                Console.WriteLine("{0}  - {1}: {2}", indent, field.Name == string.Empty ? field.ID.ToString() : field.Name, field.Value);
            foreach (Item child in item.Children)
                Print(child, depth + 1);
        }

        private static int NotFound(string path)
        {
            Console.Error.WriteLine("No item " + path);
            return 1;
        }
    }
}
