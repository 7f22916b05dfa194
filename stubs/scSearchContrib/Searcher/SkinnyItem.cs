// Stand-in for scSearchContrib's search result: the item of an index document, known by its ID,
// language, name and database until GetItem reads it.
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace scSearchContrib.Searcher
{
    public class SkinnyItem
    {
        public SkinnyItem(string itemId, string language, string name, string databaseName)
        {
            ItemID = itemId;
            Language = language;
            Name = name;
            DatabaseName = databaseName;
        }

        public string ItemID { get; private set; }

        public string Language { get; private set; }

        public string Name { get; private set; }

        public string DatabaseName { get; private set; }

        /// <summary>The item as its database holds it now; null if it is gone.</summary>
        public Item GetItem()
        {
            return Factory.GetDatabase(DatabaseName).GetItem(ID.Parse(ItemID));
        }
    }
}
