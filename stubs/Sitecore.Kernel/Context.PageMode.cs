// Stand-in for the host's per-request context (continued): the page mode of the request. A signed-in
// user opens a page in the page editor with the query string sc_mode=edit, in preview with
// sc_mode=preview, debugged with sc_debug=1; any other request is normal.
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

            /// <summary>A signed-in user's preview (sc_mode=preview).</summary>
            public static bool IsPreview
            {
                get
                {
                    HttpContext http = HttpContext.Current;
                    string mode = http == null ? null : http.Request.QueryString["sc_mode"];
                    return "preview".Equals(mode, StringComparison.OrdinalIgnoreCase) && User.IsAuthenticated;
                }
            }

            /// <summary>A signed-in user's debugging of the page (sc_debug=1).</summary>
            public static bool IsDebugging
            {
                get
                {
                    HttpContext http = HttpContext.Current;
                    return http != null && http.Request.QueryString["sc_debug"] == "1" && User.IsAuthenticated;
                }
            }

            public static bool IsNormal
            {
                get { return !IsPageEditor && !IsPreview && !IsDebugging; }
            }
        }
    }
}
