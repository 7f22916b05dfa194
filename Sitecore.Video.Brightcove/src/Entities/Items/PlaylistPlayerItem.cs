/*
 * Wraps a playlist player item and exposes its Playlist field as a typed reference to a playlist
 * item.
 */
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class PlaylistPlayerItem : CustomItem
    {
        public PlaylistPlayerItem(Item innerItem) : base(innerItem)
        {
        }

        /// <summary>
        /// Converts only items whose template ID equals the playlist player template exactly, and
        /// yields null otherwise. A null item throws because TemplateID is read without a check.
        /// </summary>
        public static implicit operator PlaylistPlayerItem(Item item)
        {
            PlaylistPlayerItem playerItem = null;

            if(item.TemplateID == BrightcoveTemplates.PlaylistPlayer.ID)
            {
                playerItem = new PlaylistPlayerItem(item);
            }

            return playerItem;
        }

        /// <summary>
        /// Reads the Playlist field as a Sitecore ID string and loads that item from the same
        /// database; the Item is converted to PlaylistItem implicitly. An empty field gives null.
        /// </summary>
        public virtual PlaylistItem PlaylistItem
        {
            get
            {
                string id = this["Playlist"];

                if (string.IsNullOrEmpty(id))
                {
                    return null;
                }

                ID sitecoreId = new ID(id);

                return this.Database.GetItem(sitecoreId);
            }

            // Stores the playlist's item ID as a string, or resets the field to its standard value
            // when given null. As with any Sitecore field write, the caller must have the item in
            // editing mode.
            set
            {
                Sitecore.Data.Fields.Field field = InnerItem.Fields["Playlist"];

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
