// Stand-in for scSearchContrib's search parameters. A SearchParam finds the documents of an index that
// match all that it gives: the database, the language, one of the templates, one of the locations (the
// item or an ancestor), one of the related IDs (named in a field), and every word of the full text. The
// kinds below add their refinements, which count by the parameter's Condition: Must (all of them),
// Should (one at least) or MustNot (none). IDs are separated by '|' or ','.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Sitecore.Data;
using Sitecore.Search;

namespace scSearchContrib.Searcher.Parameters
{
    public class SearchParam
    {
        public string Database { get; set; }

        public string Language { get; set; }

        public string TemplateIds { get; set; }

        public string LocationIds { get; set; }

        public string RelatedIds { get; set; }

        public string FullTextQuery { get; set; }

        public QueryOccurance Condition { get; set; }

        /// <summary>The query of this parameter; one with no part matches every document.</summary>
        public virtual BooleanQuery ProcessQuery(Index index)
        {
            var query = new BooleanQuery();
            if (!string.IsNullOrEmpty(Database))
                query.Add(new TermQuery(new Term(BuiltinFields.Database, Database)), Occur.MUST);
            if (!string.IsNullOrEmpty(Language))
                query.Add(Phrase(index, BuiltinFields.Language, Language), Occur.MUST);
            AddIds(query, BuiltinFields.Template, TemplateIds);
            AddIds(query, BuiltinFields.Path, LocationIds);
            AddIds(query, BuiltinFields.Links, RelatedIds);
            foreach (string word in Analyze(index, BuiltinFields.Content, FullTextQuery))
                query.Add(new TermQuery(new Term(BuiltinFields.Content, word)), Occur.MUST);
            AddRefinements(query, GetRefinements(index).ToList());
            if (query.Clauses.All(clause => clause.IsProhibited))
                query.Add(new MatchAllDocsQuery(), Occur.MUST);
            return query;
        }

        /// <summary>The queries of the refinements that a kind of parameter adds.</summary>
        protected virtual IEnumerable<Query> GetRefinements(Index index)
        {
            return Enumerable.Empty<Query>();
        }

        /// <summary>The words of a field's value in order (as the index's analyzer makes them), as a phrase.</summary>
        protected static Query Phrase(Index index, string fieldName, string value)
        {
            var phrase = new PhraseQuery();
            foreach (string word in Analyze(index, fieldName.ToLowerInvariant(), value))
                phrase.Add(new Term(fieldName.ToLowerInvariant(), word));
            return phrase;
        }

        internal static string IdTerm(ID id)
        {
            return new ShortID(id).ToString().ToLowerInvariant();
        }

        private void AddRefinements(BooleanQuery query, List<Query> refinements)
        {
            if (Condition == QueryOccurance.Should && refinements.Count > 0)
            {
                var any = new BooleanQuery();
                refinements.ForEach(refinement => any.Add(refinement, Occur.SHOULD));
                query.Add(any, Occur.MUST);
            }
            else
            {
                refinements.ForEach(refinement => query.Add(refinement, Condition == QueryOccurance.MustNot ? Occur.MUST_NOT : Occur.MUST));
            }
        }

        private static void AddIds(BooleanQuery query, string fieldName, string ids)
        {
            var any = new BooleanQuery();
            foreach (string id in (ids ?? string.Empty).Split(new[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries))
                any.Add(new TermQuery(new Term(fieldName, IdTerm(ID.Parse(id.Trim())))), Occur.SHOULD);
            if (any.Clauses.Count > 0)
                query.Add(any, Occur.MUST);
        }

        private static List<string> Analyze(Index index, string fieldName, string text)
        {
            var words = new List<string>();
            if (string.IsNullOrEmpty(text))
                return words;
            using (TokenStream stream = index.Analyzer.GetTokenStream(fieldName, new StringReader(text)))
            {
                var term = stream.AddAttribute<ICharTermAttribute>();
                stream.Reset();
                while (stream.IncrementToken())
                    words.Add(term.ToString());
                stream.End();
            }
            return words;
        }
    }

    /// <summary>Items whose field (any case) holds the words of a value, in order.</summary>
    public class FieldSearchParam : SearchParam
    {
        public string FieldName { get; set; }

        public string FieldValue { get; set; }

        protected override IEnumerable<Query> GetRefinements(Index index)
        {
            yield return Phrase(index, FieldName, FieldValue);
        }
    }

    /// <summary>Items whose fields hold the words of the refinements' values, in order.</summary>
    public class MultiFieldSearchParam : SearchParam
    {
        public List<Refinement> Refinements { get; set; }

        protected override IEnumerable<Query> GetRefinements(Index index)
        {
            return (Refinements ?? new List<Refinement>()).Select(refinement => Phrase(index, refinement.Name, refinement.Value));
        }

        public class Refinement
        {
            public Refinement(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; private set; }

            public string Value { get; private set; }
        }
    }

    /// <summary>Items whose date fields (ISO text) fall in the ranges, both ends included.</summary>
    public class DateRangeSearchParam : SearchParam
    {
        public List<DateRange> Ranges { get; set; }

        protected override IEnumerable<Query> GetRefinements(Index index)
        {
            return (Ranges ?? new List<DateRange>()).Select(range => (Query)TermRangeQuery.NewStringRange(
                range.FieldName.ToLowerInvariant(), Iso(range.StartDate), Iso(range.EndDate), true, true));
        }

        private static string Iso(DateTime date)
        {
            return Sitecore.DateUtil.ToIsoDate(date).ToLowerInvariant();
        }

        public class DateRange
        {
            public DateRange(string fieldName, DateTime startDate, DateTime endDate)
            {
                FieldName = fieldName;
                StartDate = startDate;
                EndDate = endDate;
            }

            public string FieldName { get; private set; }

            public DateTime StartDate { get; private set; }

            public DateTime EndDate { get; private set; }
        }
    }
}
