// Stand-in for the host's content item (continued): its access rules.
using Sitecore.Security.AccessControl;

namespace Sitecore.Data.Items
{
    public partial class Item
    {
        public ItemSecurity Security
        {
            get { return new ItemSecurity(this); }
        }
    }
}
