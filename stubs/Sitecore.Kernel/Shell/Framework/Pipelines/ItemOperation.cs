// Stand-in for the host's content-editor operations, run as client pipelines (ClientPage.Start) with the
// parameters database, id / items ('|'-separated IDs) and language. The stand-in's base configuration
// holds these default processors: uiAddFromTemplate (AddFromTemplate GetTemplate, Execute) and
// uiDeleteItems (DeleteItems Confirm, Execute).
using System;
using System.Linq;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Shell.Framework.Pipelines
{
    public class ItemOperation
    {
        protected static Database GetDatabase(ClientPipelineArgs args)
        {
            Database database = Factory.GetDatabase(args.Parameters["database"]);
            Assert.IsNotNull(database, typeof(Database), "Name: {0}", args.Parameters["database"]);
            return database;
        }
    }

    /// <summary>The insert dialog answers "template ID,item name"; Execute adds the item under the item "id".</summary>
    public class AddFromTemplate : ItemOperation
    {
        public void GetTemplate(ClientPipelineArgs args)
        {
            if (args.IsPostBack)
            {
                if (!args.HasResult)
                    args.AbortPipeline();
                return;
            }
            SheerResponse.ShowModalDialog("/sitecore/shell/Applications/Dialogs/AddFromTemplate.aspx?id=" + args.Parameters["id"]);
            args.WaitForPostBack();
        }

        public void Execute(ClientPipelineArgs args)
        {
            int comma = args.Result.IndexOf(',');
            Assert.IsTrue(comma >= 0, "Invalid return value from dialog");
            Database database = GetDatabase(args);
            Item parent = database.GetItem(args.Parameters["id"]);
            Item template = database.GetItem(args.Result.Substring(0, comma));
            if (parent == null || template == null)
            {
                SheerResponse.Alert("Item not found.");
                args.AbortPipeline();
                return;
            }
            Item item = parent.Add(args.Result.Substring(comma + 1), new TemplateID(template.ID));
            Log.Audit(this, "Add from template: {0}", AuditFormatter.FormatItem(item));
            args.Parameters["resultId"] = item.ID.ToString();
        }
    }

    public class DeleteItems : ItemOperation
    {
        public virtual void Confirm(ClientPipelineArgs args)
        {
            switch (args.Result)
            {
                case "yes":
                    args.Result = string.Empty;
                    return;
                case "no":
                    args.AbortPipeline();
                    return;
            }
            string[] ids = GetIds(args);
            Item item = GetDatabase(args).GetItem(ids[0]);
            SheerResponse.Confirm(ids.Length == 1 && item != null ? string.Format("Are you sure you want to delete \"{0}\"?", item.DisplayName) : string.Format("Are you sure you want to delete these {0} items?", ids.Length));
            args.WaitForPostBack();
        }

        public void Execute(ClientPipelineArgs args)
        {
            Database database = GetDatabase(args);
            foreach (Item item in GetIds(args).Select(database.GetItem).Where(i => i != null))
            {
                Log.Audit(this, "Delete item: {0}", AuditFormatter.FormatItem(item));
                item.Delete();
            }
        }

        private static string[] GetIds(ClientPipelineArgs args)
        {
            return args.Parameters["items"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
