// Stand-in for the host's branch items: an item under the branches whose subtree is copied when it is added.
namespace Sitecore.Data.Items
{
    public class BranchItem
    {
        public BranchItem(Item item)
        {
            InnerItem = item;
        }

        public Item InnerItem { get; private set; }

        public static explicit operator BranchItem(Item item)
        {
            return item == null ? null : new BranchItem(item);
        }
    }
}
