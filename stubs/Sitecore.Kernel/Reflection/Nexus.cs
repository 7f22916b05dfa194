// Stand-in for the host's low-level data API: adds the record of a new item, with the given ID, under
// a destination, as the data engine's own AddFromTemplate command does.
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Reflection
{
    public static class Nexus
    {
        public static readonly DataApi DataApi = new DataApi();
    }

    public class DataApi
    {
        internal DataApi()
        {
        }

        public Item AddFromTemplate(ID templateId, Item destination, string itemName, ID newId)
        {
            return new Item(destination.Database, destination.Database.AddRecord(destination.ID, itemName, templateId, newId));
        }
    }
}
