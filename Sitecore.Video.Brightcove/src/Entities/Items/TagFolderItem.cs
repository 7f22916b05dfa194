/*
 * Wraps a Sitecore item as a tag folder; the implicit conversion builds a new wrapper around any
 * Item assigned to this type.
 */
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class TagFolderItem : CustomItem
    {
        public TagFolderItem(Item innerItem) : base(innerItem)
        {
        }

        public static implicit operator TagFolderItem(Item item)
        {
            return new TagFolderItem(item);
        }
    }
}
