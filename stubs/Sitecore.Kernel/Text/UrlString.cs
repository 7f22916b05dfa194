// Stand-in for the host's URL builder: a path and its query parameters (name=value, '&'-separated),
// read and written by name. The query is decoded when parsed and encoded when written.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace Sitecore.Text
{
    public class UrlString
    {
        private readonly NameValueCollection parameters = new NameValueCollection();

        public UrlString(string url)
        {
            url = url ?? string.Empty;
            int query = url.IndexOf('?');
            Path = query < 0 && url.Contains("=") ? string.Empty : query < 0 ? url : url.Substring(0, query);
            foreach (string pair in url.Substring(query < 0 ? Path.Length : query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                parameters[HttpUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals))] = equals < 0 ? string.Empty : HttpUtility.UrlDecode(pair.Substring(equals + 1));
            }
        }

        public string Path { get; set; }

        public string this[string name]
        {
            get { return parameters[name] ?? string.Empty; }
            set { parameters[name] = value; }
        }

        /// <summary>The query parameters by name.</summary>
        public NameValueCollection Parameters
        {
            get { return parameters; }
        }

        public void Append(string name, string value)
        {
            parameters[name] = value;
        }

        public override string ToString()
        {
            string query = string.Join("&", parameters.AllKeys.Select(k => HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(parameters[k])));
            return query.Length == 0 ? Path : Path + "?" + query;
        }
    }
}
