// Stand-in for the host's client context: the values that the shell keeps for its client, in a data
// store kept in memory.
using System.Collections.Generic;

namespace Sitecore.Configuration
{
    public static class ClientContext
    {
        private static readonly ClientDataStore Store = new ClientDataStore();

        public static ClientDataStore DataStore
        {
            get { return Store; }
        }
    }

    public class ClientDataStore
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>The stored value, or null.</summary>
        public object GetValue(string key)
        {
            lock (values)
            {
                object value;
                return values.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
