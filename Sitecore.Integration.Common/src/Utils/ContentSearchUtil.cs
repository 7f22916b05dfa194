using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sitecore.ContentSearch;
using Sitecore.ContentSearch.Linq.Utilities;
using Sitecore.ContentSearch.SearchTypes;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Integration.Common.Utils
{
    /// <summary>
    /// Searches a content search index by name with a predicate over its result type.
    /// </summary>
    public static class ContentSearchUtil
    {
        /// <summary>
        /// Matches the items below root (and root itself); with templates, only items of one of
        /// those templates.
        /// </summary>
        public static Expression<Func<T, bool>> GetAncestorFilter<T>(Item root, IEnumerable<ID> templates = null) where T : SearchResultItem, new()
        {
            ID rootId = root.ID;
            Expression<Func<T, bool>> filter = i => i.Paths.Contains(rootId);

            if (templates == null)
                return filter;

            List<ID> templateIds = templates.ToList();
            return filter.And(i => templateIds.Contains(i.TemplateId));
        }

        /// <summary>
        /// The first match, or null when nothing matches.
        /// </summary>
        public static T FindOne<T>(string indexName, Expression<Func<T, bool>> predicate) where T : SearchResultItem, new()
        {
            using (IProviderSearchContext context = ContentSearchManager.GetIndex(indexName).CreateSearchContext())
            {
                return context.GetQueryable<T>().Where(predicate).FirstOrDefault();
            }
        }

        public static List<T> FindAll<T>(string indexName, Expression<Func<T, bool>> predicate) where T : SearchResultItem, new()
        {
            using (IProviderSearchContext context = ContentSearchManager.GetIndex(indexName).CreateSearchContext())
            {
                return context.GetQueryable<T>().Where(predicate).ToList();
            }
        }
    }
}
