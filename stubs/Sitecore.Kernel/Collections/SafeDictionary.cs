// Stand-in for the host's dictionary keyed by text.
using System.Collections.Generic;

namespace Sitecore.Collections
{
    public class SafeDictionary<TValue> : Dictionary<string, TValue>
    {
    }
}
