// Stand-in for the host's definition item of a page event or goal.
using Sitecore.Data.Items;

namespace Sitecore.Analytics.Data.Items
{
    public class PageEventItem : CustomItem
    {
        public PageEventItem(Item innerItem) : base(innerItem)
        {
        }
    }
}
