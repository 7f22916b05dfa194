// Stand-in for the host's database (continued): items by path or ID string (Items) and template items
// by their path under /sitecore/templates or by their ID.
using Sitecore.Data.Items;
using Sitecore.Globalization;

namespace Sitecore.Data
{
    public partial class Database
    {
        public ItemRecords Items
        {
            get { return new ItemRecords(this); }
        }

        /// <summary>A template by its path under /sitecore/templates (e.g. "System/Templates/Template").</summary>
        public TemplateItem GetTemplate(string fullName)
        {
            Item item = GetItem("/sitecore/templates/" + fullName);
            return item == null ? null : new TemplateItem(item);
        }

        public TemplateItem GetTemplate(ID templateId)
        {
            return GetTemplateDefinition(templateId) == null ? null : new TemplateItem(GetItem(templateId));
        }
    }

    public class ItemRecords
    {
        private readonly Database database;

        internal ItemRecords(Database database)
        {
            this.database = database;
        }

        public Item this[string path]
        {
            get { return database.GetItem(path); }
        }

        /// <summary>The stand-in keeps one version of each item, in every language.</summary>
        public Item this[string path, Language language]
        {
            get { return database.GetItem(path); }
        }

        public Item this[ID id, Language language, Version version]
        {
            get { return database.GetItem(id); }
        }
    }
}
