/*
 * Wraps a Sitecore item as a video library, keeping its last-update time in the "Last Updated"
 * field as an ISO date string and listing its child items of the Brightcove video template as
 * VideoItem objects. The implicit conversion lets any Item be assigned to this type without
 * checking its template.
 */
using System;
using System.Collections.Generic;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Data.Items;
using Sitecore.Data.Fields;
using Sitecore.Data.Managers;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class VideoLibraryItem : CustomItem
    {
        public VideoLibraryItem(Item innerItem) : base(innerItem) { }

        public static implicit operator VideoLibraryItem(Item item)
        {
            return new VideoLibraryItem(item);
        }

        public virtual DateTime LastUpdated
        {
            get
            {
                return DateUtil.IsoDateToDateTime(this["Last Updated"]);
            }
            set
            {
                this["Last Updated"] = DateUtil.ToIsoDate(value, true);
            }
        }

        public List<VideoItem> Videos
        {
            get
            {
                var videos = VideoEntityManager.GetChildrenByTemplateId(InnerItem, BrightcoveTemplates.Video.ID);

                // A new list is built on every read, so adding to or removing from it does not
                // change the item's children.
                var videoItems = new List<VideoItem>();

                foreach (var item in videos)
                {
                    var videoItem = (VideoItem)item;

                    videoItems.Add(videoItem);
                }

                return videoItems;
            }
        }
    }
}
