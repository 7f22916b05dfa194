// Stand-in for the host's web helpers: form and query values of the current request, else of the
// Sheer client request (the console host's).
using System.Web;

namespace Sitecore.Web
{
    public static class WebUtil
    {
        /// <summary>A posted form value, or an empty string.</summary>
        public static string GetFormValue(string name)
        {
            HttpContext context = HttpContext.Current;
            return (context != null ? context.Request.Form[name] : Context.ClientPage.ClientRequest.Form[name]) ?? string.Empty;
        }

        /// <summary>The parameters of a query string ("a=1&amp;b=2"), decoded.</summary>
        public static System.Collections.Specialized.NameValueCollection ParseUrlParameters(string parameters)
        {
            return new Sitecore.Text.UrlString("?" + (parameters ?? string.Empty)).Parameters;
        }

        /// <summary>A value of the current request's query string, or an empty string.</summary>
        public static string GetQueryString(string name)
        {
            HttpContext context = HttpContext.Current;
            return (context != null ? context.Request.QueryString[name] : null) ?? string.Empty;
        }
    }
}
