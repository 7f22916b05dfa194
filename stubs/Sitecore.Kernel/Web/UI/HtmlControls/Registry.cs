// Stand-in for the host's user registry: values by key, each user's own where the key starts with
// /Current_User. The stand-in keeps them for the life of the process.
using System.Collections.Generic;

namespace Sitecore.Web.UI.HtmlControls
{
    public static class Registry
    {
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            lock (Values)
            {
                string value;
                return Values.TryGetValue(Resolve(key), out value) ? value : string.Empty;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (Values)
                Values[Resolve(key)] = value;
        }

        private static string Resolve(string key)
        {
            const string CurrentUser = "/Current_User/";
            return key.StartsWith(CurrentUser) ? "/" + Context.User.Name + "/" + key.Substring(CurrentUser.Length) : key;
        }
    }
}
