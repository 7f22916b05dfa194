// Stand-in for the host's shell helpers.
using Sitecore.Data;
using Sitecore.Text;

namespace Sitecore
{
    public static class UIUtil
    {
        /// <summary>Adds the name of the context's content database to a URL (db).</summary>
        public static void AddContentDatabaseParameter(UrlString url)
        {
            Database database = Context.ContentDatabase;
            if (database != null)
                url["db"] = database.Name;
        }
    }
}
