// Stand-in for the host's content item (continued): its children as a list; the stand-in checks no
// access when it lists them, so every option gives all of them.
using Sitecore.Collections;

namespace Sitecore.Data.Items
{
    public partial class Item
    {
        public ChildList GetChildren()
        {
            return Children;
        }

        public ChildList GetChildren(ChildListOptions options)
        {
            return Children;
        }
    }
}
