// Stand-in for scSearchContrib's database crawler: on a rebuild of its index it adds one document for
// its root item (<Root>, a path in <Database>) and for each item below it, with the built-in fields
// (ID, name, database, language, template, the IDs of the item and its ancestors, the IDs that its
// fields name, all its text) and one text field for each field that has a value, named in lower case.
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Search;
using Sitecore.Search.Crawlers;
using scSearchContrib.Searcher.Parameters;

namespace scSearchContrib.Crawler.Crawlers
{
    public class AdvancedDatabaseCrawler : ICrawler
    {
        private static readonly Regex IdPattern = new Regex(@"\{[0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12}\}");

        public string Database { get; set; }

        public string Root { get; set; }

        public void Add(IndexWriter writer)
        {
            Item root = Factory.GetDatabase(Database).GetItem(Root);
            if (root == null)
                return;
            foreach (Item item in new[] { root }.Concat(root.Axes.GetDescendants()))
            {
                var document = new Document();
                AddAllFields(document, item, true);
                writer.AddDocument(document);
            }
        }

        /// <summary>The stand-in keeps one version of each item, so versionSpecific changes nothing.</summary>
        protected virtual void AddAllFields(Document document, Item item, bool versionSpecific)
        {
            document.Add(new StringField(BuiltinFields.ID, item.ID.ToString(), Field.Store.YES));
            document.Add(CreateTextField(BuiltinFields.Name, item.Name));
            document.Add(new StringField(BuiltinFields.Database, item.Database.Name, Field.Store.YES));
            document.Add(CreateTextField(BuiltinFields.Language, item.Language.ToString()));
            document.Add(CreateIdField(BuiltinFields.Template, item.TemplateID));
            foreach (Item pathItem in item.Axes.GetAncestors().Concat(new[] { item }))
                document.Add(CreateIdField(BuiltinFields.Path, pathItem.ID));
            var content = new StringBuilder(item.Name);
            foreach (Sitecore.Data.Fields.Field field in item.Fields.Where(f => f.Name != string.Empty && f.Value != string.Empty))
            {
                document.Add(CreateTextField(field.Name.ToLowerInvariant(), field.Value));
                content.Append(' ').Append(field.Value);
                foreach (Match id in IdPattern.Matches(field.Value))
                    document.Add(CreateIdField(BuiltinFields.Links, ID.Parse(id.Value)));
            }
            document.Add(new TextField(BuiltinFields.Content, content.ToString(), Field.Store.NO));
        }

        /// <summary>A stored field whose text is searched by its words (the index's analyzer).</summary>
        protected virtual Field CreateTextField(string name, string value)
        {
            return new TextField(name, value, Field.Store.YES);
        }

        /// <summary>An ID as one term, in the form that the searches look for.</summary>
        private static Field CreateIdField(string name, ID id)
        {
            return new StringField(name, SearchParam.IdTerm(id), Field.Store.NO);
        }
    }
}
