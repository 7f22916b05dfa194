// Stand-in for the content editor's tabs of an item: the editors that its __Editors field names (items of
// the core database with a Header and a Url), each a page opened on its Url with the item's id, language,
// version and database.
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Text;

namespace Sitecore.Shell.Applications.ContentEditor
{
    public static class EditorTabs
    {
        /// <summary>The item's tabs: each editor's Header and the URL that the content editor opens.</summary>
        public static List<KeyValuePair<string, string>> GetTabs(Item item)
        {
            Database core = Database.GetDatabase("core");
            var tabs = new List<KeyValuePair<string, string>>();
            foreach (Item editor in item["__Editors"].Split('|').Where(ID.IsID).Select(id => core.GetItem(ID.Parse(id))).Where(e => e != null))
            {
                var url = new UrlString(editor["Url"]);
                item.Uri.AddToUrlString(url);
                url["database"] = item.Database.Name;
                url["db"] = item.Database.Name;
                tabs.Add(new KeyValuePair<string, string>(editor["Header"], url.ToString()));
            }
            return tabs;
        }
    }
}
