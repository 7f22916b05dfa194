// Stand-in for the host's client (the shell): its site and content database.
using Sitecore.Sites;

namespace Sitecore
{
    public static class Client
    {
        public static SiteContext Site
        {
            get { return SiteContextFactory.GetSiteContext("shell"); }
        }

        /// <summary>The database whose content the client edits: the context's.</summary>
        public static Sitecore.Data.Database ContentDatabase
        {
            get { return Context.ContentDatabase; }
        }
    }
}
