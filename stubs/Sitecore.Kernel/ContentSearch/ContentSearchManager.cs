// Stand-in for the host's content search: the indexes of <contentSearch><configuration><indexes>, each
// an <index id="NAME" type="Sitecore.ContentSearch.ItemIndex, Sitecore.Kernel"> with its name as <param>
// and the <Database> and <Root> path of the items it holds. A search context reads the index's items as
// the content holds them now (the root and its descendants) and maps each to the result type: the
// SearchResultItem members from the item, every other settable string property from the item's field
// of the same name (any case). Queries are LINQ over those results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.ContentSearch.SearchTypes;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;

namespace Sitecore.ContentSearch
{
    public static class ContentSearchManager
    {
        public static ISearchIndex GetIndex(string name)
        {
            XmlNode node = Factory.GetConfigNode("contentSearch/configuration/indexes/index[@id='" + name + "']", true);
            return (ISearchIndex)Factory.GetSharedObject(node);
        }
    }

    public interface ISearchIndex
    {
        IProviderSearchContext CreateSearchContext();
    }

    public interface IProviderSearchContext : IDisposable
    {
        IQueryable<TItem> GetQueryable<TItem>();
    }

    public class ItemIndex : ISearchIndex
    {
        public ItemIndex(string name)
        {
        }

        public string Database { get; set; }

        public string Root { get; set; }

        public IProviderSearchContext CreateSearchContext()
        {
            return new SearchContext(this);
        }

        private IEnumerable<Item> GetItems()
        {
            Item root = Factory.GetDatabase(Database).GetItem(Root);
            return root == null ? new Item[0] : new[] { root }.Concat(root.Axes.GetDescendants());
        }

        private static TItem Map<TItem>(Item item)
        {
            var result = Activator.CreateInstance<TItem>();
            var searchResult = result as SearchResultItem;
            if (searchResult != null)
            {
                searchResult.ItemId = item.ID;
                searchResult.TemplateId = item.TemplateID;
                searchResult.DatabaseName = item.Database.Name;
                searchResult.Paths = item.Axes.GetAncestors().Select(a => a.ID).Concat(new[] { item.ID }).ToList();
            }
            foreach (PropertyInfo property in typeof(TItem).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite && p.DeclaringType != typeof(SearchResultItem)))
            {
                Field field = item.Fields[property.Name];
                if (field != null)
                    property.SetValue(result, field.Value);
            }
            return result;
        }

        private class SearchContext : IProviderSearchContext
        {
            private readonly ItemIndex index;

            public SearchContext(ItemIndex index)
            {
                this.index = index;
            }

            public IQueryable<TItem> GetQueryable<TItem>()
            {
                return index.GetItems().Select(Map<TItem>).ToList().AsQueryable();
            }

            public void Dispose()
            {
            }
        }
    }
}
