// Stand-in for the host's legacy search (Sitecore.Search): the indexes of <search><configuration>, a
// SearchConfiguration whose <indexes hint="list:AddIndex"> holds one <index type="Sitecore.Search.Index">
// for each index (its <Name> and its crawlers), made once from the merged configuration.
using System;
using System.Collections.Generic;
using Sitecore.Configuration;

namespace Sitecore.Search
{
    public static class SearchManager
    {
        /// <summary>The configured index of that name, or null.</summary>
        public static Index GetIndex(string id)
        {
            var configuration = (SearchConfiguration)Factory.GetSharedObject(Factory.GetConfigNode("search/configuration", true));
            Index index;
            return configuration.Indexes.TryGetValue(id, out index) ? index : null;
        }
    }

    public class SearchConfiguration
    {
        public SearchConfiguration()
        {
            Indexes = new Dictionary<string, Index>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The indexes by name, in the order of the configuration.</summary>
        public IDictionary<string, Index> Indexes { get; private set; }

        public void AddIndex(Index index)
        {
            Indexes[index.Name] = index;
        }
    }
}
