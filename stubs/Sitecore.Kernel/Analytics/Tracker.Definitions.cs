// Stand-in for the host's analytics tracker (continued): whether it tracks (Settings.Analytics.Enabled),
// and the definitions of goals and page events: items of the definition database
// (setting Analytics.DefinitionDatabase, master unless given) below /sitecore/system/Marketing
// Center/Goals and .../Page Events, found by item name.
using System;
using System.Linq;
using Sitecore.Analytics.Data.Items;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Analytics
{
    public static partial class Tracker
    {
        public static bool IsActive
        {
            get { return Settings.Analytics.Enabled; }
        }

        public static Database DefinitionDatabase
        {
            get { return Database.GetDatabase(Settings.GetSetting("Analytics.DefinitionDatabase", "master")); }
        }

        public static TrackerDefinitionItems DefinitionItems
        {
            get { return new TrackerDefinitionItems(DefinitionDatabase); }
        }
    }

    public class TrackerDefinitionItems
    {
        internal TrackerDefinitionItems(Database database)
        {
            Goals = new PageEventItemCollection(database, "/sitecore/system/Marketing Center/Goals");
            PageEvents = new PageEventItemCollection(database, "/sitecore/system/Marketing Center/Page Events");
        }

        public PageEventItemCollection Goals { get; private set; }

        public PageEventItemCollection PageEvents { get; private set; }
    }

    public class PageEventItemCollection
    {
        private readonly Database database;
        private readonly string path;

        internal PageEventItemCollection(Database database, string path)
        {
            this.database = database;
            this.path = path;
        }

        /// <summary>The definition of that name, or null.</summary>
        public PageEventItem this[string name]
        {
            get
            {
                Item root = database.GetItem(path);
                Item item = root == null ? null : root.Axes.GetDescendants().FirstOrDefault(i => i.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                return item == null ? null : new PageEventItem(item);
            }
        }
    }
}
