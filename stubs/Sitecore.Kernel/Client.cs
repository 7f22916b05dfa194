// Stand-in for the host's client (the shell): its site.
using Sitecore.Sites;

namespace Sitecore
{
    public static class Client
    {
        public static SiteContext Site
        {
            get { return SiteContextFactory.GetSiteContext("shell"); }
        }
    }
}
