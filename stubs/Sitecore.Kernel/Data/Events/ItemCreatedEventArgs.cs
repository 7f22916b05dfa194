// Stand-in for the host's item:created event argument: the item that was added.
using System;
using Sitecore.Data.Items;

namespace Sitecore.Data.Events
{
    public class ItemCreatedEventArgs : EventArgs
    {
        public ItemCreatedEventArgs(Item item)
        {
            Item = item;
        }

        public Item Item { get; private set; }
    }
}
