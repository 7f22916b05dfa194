/*
 * Loads the Ooyala root item from the master database on first access and keeps it in a static
 * field for later calls.
 */
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Ooyala
{
    public static class OoyalaContext
    {
        private static Item rootItem;
        public static Item RootItem
        {
            get
            {
                return rootItem ?? (rootItem = Database.Master.GetItem(IDs.Items.RootItem));
            }
        }
    }
}
