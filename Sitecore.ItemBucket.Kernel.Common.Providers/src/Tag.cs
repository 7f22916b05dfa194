/*
 * Holds one content item in a settable tag property, nothing more.
 */
namespace Sitecore.ItemBucket.Kernel.Common
{
    public class Tag
    {
        public Sitecore.Data.Items.Item tag { get; set; }
    }
}
