// Stand-in for the host's per-request context: the site, its databases, the current item and the
// language, kept for each thread. The databases and language follow the site unless set.
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Sitecore.Sites;

namespace Sitecore
{
    public static partial class Context
    {
        /// <summary>
        /// The site, databases, language and item are kept only per thread here, whereas Sitecore
        /// keeps them in the request's items while an HTTP request runs, so in Sitecore they stay
        /// with the request when it moves to another thread.
        /// </summary>
        [System.ThreadStatic] private static SiteContext site;
        [System.ThreadStatic] private static Database database;
        [System.ThreadStatic] private static Database contentDatabase;
        [System.ThreadStatic] private static Language language;
        [System.ThreadStatic] private static Item item;

        public static SiteContext Site
        {
            get { return site; }
            set { site = value; }
        }

        public static Database Database
        {
            get { return database ?? (site == null ? null : site.Database); }
            set { database = value; }
        }

        public static Database ContentDatabase
        {
            get { return contentDatabase ?? (site == null ? null : site.ContentDatabase); }
            set { contentDatabase = value; }
        }

        public static Language Language
        {
            get { return language ?? (site == null ? Language.Parse("en") : Language.Parse(site.Language)); }
            set { language = value; }
        }

        public static Item Item
        {
            get { return item; }
            set { item = value; }
        }

        public static void SetActiveSite(string siteName)
        {
            Site = SiteContextFactory.GetSiteContext(siteName);
        }
    }
}
