/*
 * Wraps a video player item and exposes its Video field as a typed reference to a video item.
 */
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class VideoPlayerItem : CustomItem
    {
        public VideoPlayerItem(Item innerItem) : base(innerItem)
        {
        }

        /// <summary>
        /// Converts only items whose template ID equals the video player template exactly, and
        /// yields null otherwise. A null item throws because TemplateID is read without a check.
        /// </summary>
        public static implicit operator VideoPlayerItem(Item item)
        {
            VideoPlayerItem playerItem = null;

            if(item.TemplateID == BrightcoveTemplates.VideoPlayer.ID)
            {
                playerItem = new VideoPlayerItem(item);
            }

            return playerItem;
        }

        /// <summary>
        /// Reads the Video field as a Sitecore ID string and loads that item from the same
        /// database; the Item is converted to VideoItem implicitly. An empty field gives null.
        /// </summary>
        public virtual VideoItem VideoItem
        {
            get
            {
                string id = this["Video"];

                if (string.IsNullOrEmpty(id))
                {
                    return null;
                }

                Sitecore.Data.ID sitecoreId = new Sitecore.Data.ID(id);

                return this.Database.GetItem(sitecoreId);
            }

            // Stores the video's item ID as a string, or resets the field to its standard value
            // when given null. The caller must have the item in editing mode.
            set
            {
                Sitecore.Data.Fields.Field field = InnerItem.Fields["Video"];

                if (value == null)
                {
                    field.Reset();
                    return;
                }

                field.Value = value.InnerItem.ID.ToString();
            }
        }
    }
}
