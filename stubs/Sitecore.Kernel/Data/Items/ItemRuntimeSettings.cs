// Stand-in for the host's item runtime settings: the stand-in's items are all stored ones, none virtual.
namespace Sitecore.Data.Items
{
    public partial class Item
    {
        public ItemRuntimeSettings RuntimeSettings
        {
            get { return new ItemRuntimeSettings(); }
        }
    }

    public class ItemRuntimeSettings
    {
        public bool IsVirtual
        {
            get { return false; }
        }
    }
}
