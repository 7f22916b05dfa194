// Stand-in for the host's item buckets: an item is a bucket when its "Is Bucket" field (the standard
// template's) is checked; making an item a bucket checks it.
using Sitecore.Data.Items;

namespace Sitecore.ItemBucket.Kernel.Managers
{
    public static class BucketManager
    {
        public static bool IsBucket(Item item)
        {
            return item["Is Bucket"] == "1";
        }

        public static void CreateBucket(Item item)
        {
            using (new EditContext(item))
                item["Is Bucket"] = "1";
        }
    }
}
