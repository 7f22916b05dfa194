// Stand-in for the host's item proxies. The stand-in keeps no proxies: every item is its own real item.
using Sitecore.Data.Items;

namespace Sitecore.Data.Proxies
{
    public static class ProxyManager
    {
        public static Item GetRealItem(Item item, bool throwOnError)
        {
            return item;
        }
    }
}
