// Stand-in for the host's per-request context (continued): the page mode of the request. A signed-in
// user opens a page in the page editor with the query string sc_mode=edit; any other request is normal.
using System;
using System.Web;

namespace Sitecore
{
    public static partial class Context
    {
        public static class PageMode
        {
            public static bool IsPageEditor
            {
                get
                {
                    HttpContext http = HttpContext.Current;
                    string mode = http == null ? null : http.Request.QueryString["sc_mode"];
                    return "edit".Equals(mode, StringComparison.OrdinalIgnoreCase) && User.IsAuthenticated;
                }
            }
        }
    }
}
