// Stand-in for the host's plain URL builder: a URL and the query parameters set on it, in the order
// they were first set, written as given (the caller encodes the values).
using System.Collections.Specialized;
using System.Linq;

namespace Sitecore.Text
{
    public class UrlBuilder
    {
        private readonly string url;
        private readonly NameValueCollection parameters = new NameValueCollection();

        public UrlBuilder(string url)
        {
            this.url = url;
        }

        public string this[string name]
        {
            set { parameters[name] = value; }
        }

        public override string ToString()
        {
            string query = string.Join("&", parameters.AllKeys.Select(k => k + "=" + parameters[k]));
            return query.Length == 0 ? url : url + (url.Contains("?") ? "&" : "?") + query;
        }
    }
}
