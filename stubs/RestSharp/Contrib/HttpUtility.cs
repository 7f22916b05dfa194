// Stand-in for RestSharp.Contrib.HttpUtility (the library's old versions, which no registry serves):
// URL and HTML decoding and query parsing, handed on to the framework's System.Web.HttpUtility.
using System.Collections.Specialized;

namespace RestSharp.Contrib
{
    public sealed class HttpUtility
    {
        public static string UrlDecode(string str)
        {
            return System.Web.HttpUtility.UrlDecode(str);
        }

        public static string HtmlDecode(string s)
        {
            return System.Web.HttpUtility.HtmlDecode(s);
        }

        public static NameValueCollection ParseQueryString(string query)
        {
            return System.Web.HttpUtility.ParseQueryString(query);
        }
    }
}
