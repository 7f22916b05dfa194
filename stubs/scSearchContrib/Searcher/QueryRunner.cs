// Stand-in for scSearchContrib's query runner: runs search parameters against an index of the host's
// legacy search (SearchManager.GetIndex) as the index stands, and gives the items found as SkinnyItems:
// in the order of relevance, or by the stored value of a sort field (its text; reverse: from the last),
// then from start up to end (0: to the last). Nulls in an array of parameters are skipped; the others
// must all match. The host stand-in keeps one version of each item: showAllVersions changes nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Sitecore.Search;
using scSearchContrib.Searcher.Parameters;

namespace scSearchContrib.Searcher
{
    public class QueryRunner : IDisposable
    {
        private readonly Index index;

        public QueryRunner(string indexId)
        {
            index = SearchManager.GetIndex(indexId);
        }

        /// <summary>The items that match the parameter (innerCondition Must or Should), or that do not (MustNot).</summary>
        public List<SkinnyItem> GetItems(SearchParam param, QueryOccurance innerCondition = QueryOccurance.Must, bool showAllVersions = false, string sortField = "", bool reverse = true, int start = 0, int end = 0)
        {
            var query = new BooleanQuery();
            if (innerCondition == QueryOccurance.MustNot)
                query.Add(new MatchAllDocsQuery(), Occur.MUST);
            query.Add(param.ProcessQuery(index), innerCondition == QueryOccurance.MustNot ? Occur.MUST_NOT : Occur.MUST);
            return Run(query, int.MaxValue, sortField, reverse, start, end);
        }

        /// <summary>The items that match all the parameters; at most maxHits of them are read from the index.</summary>
        public List<SkinnyItem> GetItems(SearchParam[] parameters, int maxHits, bool showAllVersions, string sortField, bool reverse, int start, int end)
        {
            var query = new BooleanQuery();
            foreach (SearchParam param in parameters.Where(p => p != null))
                query.Add(param.ProcessQuery(index), Occur.MUST);
            return Run(query, maxHits, sortField, reverse, start, end);
        }

        private List<SkinnyItem> Run(Query query, int maxHits, string sortField, bool reverse, int start, int end)
        {
            if (!DirectoryReader.IndexExists(index.Directory))
                return new List<SkinnyItem>();
            using (DirectoryReader reader = DirectoryReader.Open(index.Directory))
            {
                var searcher = new IndexSearcher(reader);
                IEnumerable<Document> documents = searcher.Search(query, Math.Max(1, Math.Min(maxHits, reader.MaxDoc))).ScoreDocs.Select(hit => searcher.Doc(hit.Doc));
                if (!string.IsNullOrEmpty(sortField))
                {
                    Func<Document, string> value = document => document.Get(sortField.ToLowerInvariant()) ?? string.Empty;
                    documents = reverse ? documents.OrderByDescending(value, StringComparer.Ordinal) : documents.OrderBy(value, StringComparer.Ordinal);
                }
                documents = documents.Skip(start);
                if (end > 0)
                    documents = documents.Take(end - start);
                return documents.Select(document => new SkinnyItem(document.Get(BuiltinFields.ID), document.Get(BuiltinFields.Language), document.Get(BuiltinFields.Name), document.Get(BuiltinFields.Database))).ToList();
            }
        }

        public void Dispose()
        {
        }
    }
}
