// Stand-in for the host's search result: an indexed item (see ContentSearchManager), with the IDs of
// the item and its ancestors in Paths.
using System.Collections.Generic;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.ContentSearch.SearchTypes
{
    public class SearchResultItem
    {
        public ID ItemId { get; set; }

        public ID TemplateId { get; set; }

        public string DatabaseName { get; set; }

        public List<ID> Paths { get; set; }

        public Item GetItem()
        {
            return Factory.GetDatabase(DatabaseName).GetItem(ItemId);
        }
    }
}
