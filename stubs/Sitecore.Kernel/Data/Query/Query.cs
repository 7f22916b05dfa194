// Stand-in for the host's item queries, as far as the modules write them: an ID, or a path of steps
// (absolute from /sitecore, or relative: ./ or .//), "fast:" first or not. A step is an item name (any
// case, #name# when it holds odd characters) or *, after / (children) or // (descendants), with an
// optional [predicate]: comparisons @@name, @@templateid, @@templatename or @Field name / @#Field name#
// = 'value' (any case), joined by "and" / "or" ("and" binds first). Items come in tree order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sitecore.Data.Items;

namespace Sitecore.Data.Query
{
    public static class Query
    {
        private static readonly Regex Comparison = new Regex(@"^@(@?)(#?)(.+?)\2\s*(!?=)\s*'(.*)'$", RegexOptions.Singleline);

        public static Item[] SelectItems(string query, Item context)
        {
            query = query.Trim();
            if (query.StartsWith("fast:", StringComparison.OrdinalIgnoreCase))
                query = query.Substring(5);
            if (ID.IsID(query))
                return new[] { context.Database.GetItem(ID.Parse(query)) }.Where(i => i != null).ToArray();
            IEnumerable<Item> current;
            int position = 0;
            if (query.StartsWith("/"))
                current = new[] { context.Database.GetRootItem() }.Where(i => i != null).ToList();
            else
                current = new[] { context };
            bool root = query.StartsWith("/");
            while (position < query.Length)
            {
                bool descendants = false;
                if (query[position] == '/')
                {
                    descendants = position + 1 < query.Length && query[position + 1] == '/';
                    position += descendants ? 2 : 1;
                }
                string step = ReadStep(query, ref position);
                string test = step, predicate = null;
                int bracket = IndexOutside(step, '[');
                if (bracket >= 0)
                {
                    test = step.Substring(0, bracket).Trim();
                    predicate = step.Substring(bracket + 1, step.LastIndexOf(']') - bracket - 1);
                }
                if (test == ".")
                    continue;
                test = test.Trim('#');
                IEnumerable<Item> candidates = root && !descendants ? current
                    : current.SelectMany(i => descendants ? i.Axes.GetDescendants() : i.Children.ToArray());
                root = false;
                current = candidates.Where(i => (test == "*" || i.Name.Equals(test, StringComparison.OrdinalIgnoreCase)) && Matches(i, predicate)).GroupBy(i => i.ID).Select(g => g.First()).ToList();
            }
            return current.ToArray();
        }

        public static Item SelectSingleItem(string query, Item context)
        {
            return SelectItems(query, context).FirstOrDefault();
        }

        private static string ReadStep(string query, ref int position)
        {
            int start = position;
            bool quoted = false, hashed = false;
            int depth = 0;
            for (; position < query.Length; position++)
            {
                char c = query[position];
                if (c == '\'' && !hashed)
                    quoted = !quoted;
                else if (c == '#' && !quoted)
                    hashed = !hashed;
                else if (!quoted && !hashed && c == '[')
                    depth++;
                else if (!quoted && !hashed && c == ']')
                    depth--;
                else if (c == '/' && !quoted && !hashed && depth == 0)
                    break;
            }
            return query.Substring(start, position - start);
        }

        private static int IndexOutside(string text, char wanted)
        {
            bool hashed = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '#')
                    hashed = !hashed;
                else if (text[i] == wanted && !hashed)
                    return i;
            }
            return -1;
        }

        private static bool Matches(Item item, string predicate)
        {
            if (string.IsNullOrWhiteSpace(predicate))
                return true;
            return SplitOutsideQuotes(predicate, " or ").Any(any => SplitOutsideQuotes(any, " and ").All(term => Compare(item, term.Trim())));
        }

        private static bool Compare(Item item, string term)
        {
            Match match = Comparison.Match(term);
            if (!match.Success)
                throw new ArgumentException("Unsupported query condition: " + term);
            string name = match.Groups[3].Value.Trim();
            string actual;
            if (match.Groups[1].Value.Length == 0)
                actual = item[name];
            else if (name.Equals("name", StringComparison.OrdinalIgnoreCase))
                actual = item.Name;
            else if (name.Equals("templateid", StringComparison.OrdinalIgnoreCase))
                actual = item.TemplateID.ToString();
            else if (name.Equals("templatename", StringComparison.OrdinalIgnoreCase))
                actual = item.TemplateName;
            else
                throw new ArgumentException("Unsupported query attribute: @@" + name);
            bool equal = string.Equals(actual, match.Groups[5].Value, StringComparison.OrdinalIgnoreCase);
            return match.Groups[4].Value == "=" ? equal : !equal;
        }

        private static IEnumerable<string> SplitOutsideQuotes(string text, string separator)
        {
            var parts = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\'')
                    quoted = !quoted;
                else if (!quoted && string.Compare(text, i, separator, 0, separator.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + separator.Length;
                    i = start - 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }
    }
}

namespace Sitecore.Data
{
    public partial class Database
    {
        public Item SelectSingleItem(string query)
        {
            Item root = GetRootItem();
            return root == null ? null : Query.Query.SelectSingleItem(query, root);
        }

        public Item[] SelectItems(string query)
        {
            Item root = GetRootItem();
            return root == null ? new Item[0] : Query.Query.SelectItems(query, root);
        }
    }
}

namespace Sitecore.Data.Items
{
    public partial class ItemAxes
    {
        public Item SelectSingleItem(string query)
        {
            return Query.Query.SelectSingleItem(query, item);
        }

        public Item[] SelectItems(string query)
        {
            return Query.Query.SelectItems(query, item);
        }
    }
}
