// Stand-in for the host's shell helpers: the content database in URLs, the request's browser.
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

        /// <summary>Whether the request's browser is Internet Explorer (by its user agent).</summary>
        public static bool IsIE()
        {
            return UserAgentHas("MSIE") || UserAgentHas("Trident/");
        }

        public static bool IsFirefox()
        {
            return UserAgentHas("Firefox/");
        }

        public static bool IsWebkit()
        {
            return UserAgentHas("AppleWebKit/");
        }

        private static bool UserAgentHas(string name)
        {
            var http = System.Web.HttpContext.Current;
            string agent = http == null ? null : http.Request.UserAgent;
            return agent != null && agent.Contains(name);
        }
    }
}
