// Stand-in for the host's content-editor save (the saveUI client pipeline): the items and field values
// that the editor posts. The stand-in's base configuration holds the default processor, Save, which
// stores the values in the context's content database.
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Pipelines.Save
{
    public class SaveArgs : ClientPipelineArgs
    {
        public SaveArgs(SaveItem[] items)
        {
            Items = items;
        }

        public SaveItem[] Items { get; private set; }

        public class SaveItem
        {
            public ID ID { get; set; }

            public Language Language { get; set; }

            public Version Version { get; set; }

            public string Revision { get; set; }

            public SaveField[] Fields { get; set; }
        }

        public class SaveField
        {
            public ID ID { get; set; }

            public string Value { get; set; }
        }
    }

    public class Save
    {
        public void Process(SaveArgs args)
        {
            foreach (SaveArgs.SaveItem saveItem in args.Items)
            {
                Item item = Context.ContentDatabase.GetItem(saveItem.ID);
                if (item == null)
                    continue;
                item.Editing.BeginEdit();
                foreach (SaveArgs.SaveField field in saveItem.Fields)
                    item[field.ID] = field.Value;
                item.Editing.EndEdit();
                Log.Audit(this, "Save item: {0}", AuditFormatter.FormatItem(item));
            }
        }
    }
}
