// Stand-in for the host's database (continued): items by path or ID string (Items) and template items
// by their path under /sitecore/templates.
using Sitecore.Data.Items;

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
    }
}
