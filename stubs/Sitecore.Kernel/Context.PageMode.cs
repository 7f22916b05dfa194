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
                get { return Is("sc_mode", "edit"); }
            }

            /// <summary>A signed-in user's preview (sc_mode=preview).</summary>
            public static bool IsPreview
            {
                get { return Is("sc_mode", "preview"); }
            }

            /// <summary>A signed-in user's debugging of the page (sc_debug=1).</summary>
            public static bool IsDebugging
            {
                get { return Is("sc_debug", "1"); }
            }

            public static bool IsNormal
            {
                get { return !IsPageEditor && !IsPreview && !IsDebugging; }
            }

            /// <summary>Whether a signed-in user's request gives the query string value (any case).</summary>
            private static bool Is(string name, string value)
            {
                HttpContext http = HttpContext.Current;
                return http != null && value.Equals(http.Request.QueryString[name], StringComparison.OrdinalIgnoreCase) && User.IsAuthenticated;
            }
        }
    }
}
