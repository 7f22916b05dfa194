// Stand-in for the host's shell (continued): the rebuild of a search index (Sitecore.Search) by its
// crawlers, as the host's control panel rebuilds it, and a method of a module's provider called as the
// module's pages call it: the default provider of <SECTION defaultProvider>, each ARG given as the
// method's parameter (an item or custom item by its path or ID in the content database, else the text),
// with what it returns printed (an item as its path, a list one element a line).
using System;
using System.Collections;
using System.Configuration.Provider;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lucene.Net.Index;
using Sitecore;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Search;

namespace Host
{
    public static partial class Program
    {
        private static int Rebuild(string name)
        {
            Index index = SearchManager.GetIndex(name);
            if (index == null)
                return NotFound("index " + name);
            index.Rebuild();
            using (DirectoryReader reader = DirectoryReader.Open(index.Directory))
                Console.WriteLine("rebuilt: {0}, {1} documents", name, reader.NumDocs);
            return 0;
        }

        private static int Provider(string section, string methodName, string[] args)
        {
            ProviderBase provider = new ProviderHelper<ProviderBase, ProviderCollection>(section).Provider;
            MethodInfo method = provider.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
                return NotFound(section + " method " + methodName + " with " + args.Length + " parameters");
            object result = Call(method, provider, method.GetParameters().Select((p, i) => Argument(args[i], p.ParameterType)).ToArray());
            var list = result as IEnumerable;
            foreach (object value in list != null && !(result is string) ? list.Cast<object>() : new[] { result })
                Console.WriteLine(Describe(value));
            return 0;
        }

        private static object Argument(string text, Type type)
        {
            if (!typeof(Item).IsAssignableFrom(type) && !typeof(CustomItemBase).IsAssignableFrom(type))
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            Item item = Context.ContentDatabase.GetItem(text);
            if (item == null)
                throw new ArgumentException("No item " + text);
            return type.IsInstanceOfType(item) ? item : Activator.CreateInstance(type, item);
        }

        private static string Describe(object value)
        {
            var item = value as Item;
            if (item != null)
                return item.Paths.FullPath + " " + item.ID;
            if (value == null || value is string || value.GetType().IsPrimitive)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return string.Join(" ", value.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + p.GetValue(value)));
        }
    }
}
