// Stand-in for the host's branch items: an item under the branches whose subtree is copied when it is added.
namespace Sitecore.Data.Items
{
    public class BranchItem : CustomItemBase
    {
        public BranchItem(Item item) : base(item)
        {
        }

        public static explicit operator BranchItem(Item item)
        {
            return item == null ? null : new BranchItem(item);
        }
    }
}
