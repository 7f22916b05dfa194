// Stand-in for scSearchContrib's search helpers.
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Items;

namespace scSearchContrib.Searcher.Utilities
{
    public static class SearchHelper
    {
        /// <summary>The items of the results that their databases still hold.</summary>
        public static List<Item> GetItemListFromInformationCollection(List<SkinnyItem> skinnyItems)
        {
            return skinnyItems.Select(skinnyItem => skinnyItem.GetItem()).Where(item => item != null).ToList();
        }
    }
}
