// Stand-in for the host's item queries: an ID, "[fast:]/sitecore/content//*[predicate]" from the root, or
// "./...", ".//..." and "name/..." from an item. A step is an item name (any case; #...# quotes it) or *, after "/"
// (the children) or "//" (all descendants). A predicate joins comparisons (= or !=, any case) of @field,
// @#field name#, @@id, @@name, @@templateid or @@templatename with a quoted value, by and, or and
// parentheses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sitecore.Data.Items;

namespace Sitecore.Data.Query
{
    public static class Query
    {
        private static readonly Regex Token = new Regex(@"\s*(\(|\)|!=|=|'[^']*'|""[^""]*""|@@\w+|@#[^#]*#|@[\w-]+(?:\s+[\w-]+)*|\band\b|\bor\b)", RegexOptions.IgnoreCase);

        /// <summary>The items that a query selects, from the database's root or from the context item.</summary>
        public static Item[] SelectItems(string query, Database database, Item context)
        {
            string text = query.Trim();
            // Sitecore runs fast: queries as SQL against the database, with their own limits; this
            // stub drops the prefix and evaluates them like any other query over its items.
            if (text.StartsWith("fast:", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(5);
            if (ID.IsID(text))
                return new[] { database.GetItem(ID.Parse(text)) }.Where(item => item != null).ToArray();
            if (context != null && !text.StartsWith("/", StringComparison.Ordinal) && !text.StartsWith(".", StringComparison.Ordinal))
                text = "./" + text;
            IEnumerable<Item> current = null;
            int i = 0;
            if (text.StartsWith(".", StringComparison.Ordinal))
            {
                current = new[] { context };
                i = 1;
            }
            while (i < text.Length)
            {
                if (text[i] != '/')
                    throw new FormatException("Query: '/' expected at " + i + ": " + query);
                bool deep = i + 1 < text.Length && text[i + 1] == '/';
                i += deep ? 2 : 1;
                int start = i;
                for (int depth = 0; i < text.Length && (depth > 0 || text[i] != '/'); i++)
                {
                    if (text[i] == '\'' || text[i] == '"')
                        i = text.IndexOf(text[i], i + 1);
                    else if (text[i] == '[')
                        depth++;
                    else if (text[i] == ']')
                        depth--;
                }
                string step = text.Substring(start, i - start);
                int bracket = step.IndexOf('[');
                string name = (bracket < 0 ? step : step.Substring(0, bracket)).Trim().Trim('#');
                Func<Item, bool> predicate = bracket < 0 ? (item => true) : Parse(step.Substring(bracket + 1, step.LastIndexOf(']') - bracket - 1));
                IEnumerable<Item> candidates = current == null
                    ? new[] { database.GetRootItem() }.Concat(deep ? database.GetRootItem().Axes.GetDescendants() : new Item[0])
                    : current.SelectMany(item => deep ? item.Axes.GetDescendants() : item.Children.ToArray());
                current = candidates.Where(item => (name == "*" || item.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) && predicate(item)).ToList();
            }
            // Every match is returned, with duplicates by ID removed and the first kept; Sitecore
            // caps the results of a query with its Query.MaxItems setting, and this stub applies
            // no cap.
            return (current ?? new Item[0]).GroupBy(item => item.ID).Select(group => group.First()).ToArray();
        }

        private static Func<Item, bool> Parse(string predicate)
        {
            var tokens = new Queue<string>();
            int position = 0;
            for (Match match = Token.Match(predicate); match.Success && match.Index == position; match = match.NextMatch())
            {
                tokens.Enqueue(match.Groups[1].Value);
                position = match.Index + match.Length;
            }
            if (predicate.Substring(position).Trim().Length > 0)
                throw new FormatException("Query: cannot read the predicate at '" + predicate.Substring(position) + "'");
            Func<Item, bool> result = Or(tokens);
            if (tokens.Count > 0)
                throw new FormatException("Query: unexpected '" + tokens.Peek() + "' in " + predicate);
            return result;
        }

        private static Func<Item, bool> Or(Queue<string> tokens)
        {
            Func<Item, bool> left = And(tokens);
            while (tokens.Count > 0 && tokens.Peek().Equals("or", StringComparison.OrdinalIgnoreCase))
            {
                tokens.Dequeue();
                Func<Item, bool> first = left, second = And(tokens);
                left = item => first(item) || second(item);
            }
            return left;
        }

        private static Func<Item, bool> And(Queue<string> tokens)
        {
            Func<Item, bool> left = Comparison(tokens);
            while (tokens.Count > 0 && tokens.Peek().Equals("and", StringComparison.OrdinalIgnoreCase))
            {
                tokens.Dequeue();
                Func<Item, bool> first = left, second = Comparison(tokens);
                left = item => first(item) && second(item);
            }
            return left;
        }

        private static Func<Item, bool> Comparison(Queue<string> tokens)
        {
            if (tokens.Peek() == "(")
            {
                tokens.Dequeue();
                Func<Item, bool> inner = Or(tokens);
                if (tokens.Count == 0 || tokens.Dequeue() != ")")
                    throw new FormatException("Query: ')' expected");
                return inner;
            }
            Func<Item, string> left = Operand(tokens.Dequeue());
            string op = tokens.Dequeue();
            Func<Item, string> right = Operand(tokens.Dequeue());
            bool equal = op == "=";
            // Sitecore query also has <, >, <=, >=, functions such as contains() and axes such as
            // ancestor::; here anything but = or != ends in a FormatException.
            if (!equal && op != "!=")
                throw new FormatException("Query: '=' or '!=' expected, not '" + op + "'");
            return item => string.Equals(left(item), right(item), StringComparison.OrdinalIgnoreCase) == equal;
        }

        private static Func<Item, string> Operand(string token)
        {
            if (token.StartsWith("'", StringComparison.Ordinal) || token.StartsWith("\"", StringComparison.Ordinal))
                return item => token.Substring(1, token.Length - 2);
            if (token.StartsWith("@@", StringComparison.Ordinal))
            {
                switch (token.Substring(2).ToLowerInvariant())
                {
                    case "id":
                        return item => item.ID.ToString();
                    case "name":
                        return item => item.Name;
                    case "templateid":
                        return item => item.TemplateID.ToString();
                    case "templatename":
                        return item => item.TemplateName;
                }
                throw new FormatException("Query: unknown attribute " + token);
            }
            if (token.StartsWith("@", StringComparison.Ordinal))
            {
                string field = token.Substring(1).Trim('#').Trim();
                return item => item[field];
            }
            throw new FormatException("Query: a value, @field or @@attribute expected, not '" + token + "'");
        }
    }
}

namespace Sitecore.Data
{
    public partial class Database
    {
        public Item SelectSingleItem(string query)
        {
            return Query.Query.SelectItems(query, this, null).FirstOrDefault();
        }

        public Item[] SelectItems(string query)
        {
            return Query.Query.SelectItems(query, this, null);
        }
    }
}

namespace Sitecore.Data.Items
{
    public partial class ItemAxes
    {
        public Item SelectSingleItem(string query)
        {
            return Sitecore.Data.Query.Query.SelectItems(query, item.Database, item).FirstOrDefault();
        }

        public Item[] SelectItems(string query)
        {
            return Sitecore.Data.Query.Query.SelectItems(query, item.Database, item);
        }
    }
}
