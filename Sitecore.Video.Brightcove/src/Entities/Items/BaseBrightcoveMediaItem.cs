/*
 * Base wrapper for Brightcove media items that adds in-memory Brightcove properties and converts
 * an Item only when it has both ID and Name fields.
 */
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class BaseBrightcoveMediaItem : CustomItem
    {
        protected BaseBrightcoveMediaItem(Item innerItem)
            : base(innerItem)
        {
            
        }

        /// <summary>
        /// These are auto-properties held only in memory; they are not read from or written to the
        /// inner item's fields. They are virtual, so a derived type can override them.
        /// </summary>
        public virtual string BrightcoveName
        {
            get; set;
        }

        public virtual long BrightcoveId
        {
            get; set;
        }

        public virtual string ReferenceId
        {
            get; set;
        }

        public virtual string ShortDescription
        {
            get; set;
        }

        public virtual string ThumbnailUrl
        {
            get; set;
        }

        /// <summary>
        /// Returns null when the item lacks an ID or a Name field, so callers must check the
        /// converted value for null.
        /// </summary>
        public static implicit operator BaseBrightcoveMediaItem(Item item)
        {
            BaseBrightcoveMediaItem e = new BaseBrightcoveMediaItem(item);
            
            if (e.IsValidForCast(item))
            {
                return e;
            }

            return null; 
        }

        /// <summary>
        /// Checks field presence only, not field values.
        /// </summary>
        protected virtual bool IsValidForCast(Item innerItem)
        {
            return (innerItem != null && innerItem.Fields["ID"] != null && innerItem.Fields["Name"] != null);
        }
    }
}
