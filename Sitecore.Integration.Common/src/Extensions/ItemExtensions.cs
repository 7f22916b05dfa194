using System.Collections.Generic;
using Sitecore.Collections;
using Sitecore.Data.Items;

namespace Sitecore.Integration.Common.Extensions
{
    public static class ItemExtensions
    {
        /// <summary>
        /// All items below the item, each before its own children. The items are read lazily, one
        /// child list at a time, so a caller may stop early.
        /// </summary>
        public static IEnumerable<Item> GetDescendants(this Item item, ChildListOptions options)
        {
            foreach (Item child in item.Children)
            {
                yield return child;

                foreach (Item descendant in child.GetDescendants(options))
                    yield return descendant;
            }
        }
    }
}
