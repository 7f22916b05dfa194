// Stand-in for the host's database (continued): the master database, and an item in a language and
// version (the stand-in keeps one version of each item, in every language).
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Globalization;

namespace Sitecore.Data
{
    public partial class Database
    {
        public static Database Master
        {
            get { return Factory.GetDatabase("master"); }
        }

        public Item GetItem(ID itemId, Language language, Version version)
        {
            return GetItem(itemId);
        }
    }
}
