// Stand-in for the host's client (the shell): its content database, that of the shell site.
using Sitecore.Data;
using Sitecore.Sites;

namespace Sitecore
{
    public static class Client
    {
        public static Database ContentDatabase
        {
            get { return SiteContextFactory.GetSiteContext("shell").ContentDatabase; }
        }
    }
}
