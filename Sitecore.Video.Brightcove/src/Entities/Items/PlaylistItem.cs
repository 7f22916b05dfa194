using System.Collections.Generic;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    /// <summary>
    /// Represents a Playlist Item in the Sitecore Content Tree
    /// </summary>
    public class PlaylistItem : BaseBrightcoveMediaItem
    {
        #region Constructors
        public PlaylistItem(Item innerItem) : base(innerItem){}
        #endregion

        #region Implicit Operators
        public static implicit operator PlaylistItem(Item item)
        {
            var playlistItem = new PlaylistItem(item);

            // Invalid items cast to null, so callers must check the result.
            if (playlistItem.IsValidForCast(item))
                return playlistItem;
            else
                return null;
        }
        #endregion

        #region Properties
        public override string BrightcoveName
        {
            get { return base["Name"]; }
            set { base["Name"] = value; }
        }

        public override string ShortDescription
        {
            get { return base["Short Description"]; }
            set { base["Short Description"] = value; }
        }

        public override string ReferenceId
        {
            get { return base["Reference Id"]; }
            set { base["Reference Id"] = value; }
        }

        /// <summary>
        /// Filter Tags (stored in sitecore as a list of item ids, set in code as a list of tag names)
        /// </summary>
        public List<string> FilterTags
        {
            get
            {// use the delimited field to get a collection of item ids
                // Read side yields the stored item ID strings, not tag names, even though the
                // setter takes names.
                var field = new DelimitedField(InnerItem.Fields["Filter Tags"],'|');
                var retVal = new List<string>();
                // skip empty entries
                retVal.AddRange(field.Items.Distinct().Where(s => !string.IsNullOrEmpty(s)).ToArray());
                return retVal;

            }
            set
            {
                Field field = InnerItem.Fields["Filter Tags"];

                // Null or empty input clears the field back to its standard value.
                if (value == null || value.Count == 0)
                {
                    field.Reset();
                    return;
                }

                // Convert tag names into ids
                var ids = ConvertTagNamesToItemIds(value);

                //convert id into strings
                var tagIds = ids.Select(id => id.ToString()).ToArray(); 

                //Concatenate tagIds using a delimiter of |
                string filterTags = string.Join("|", tagIds); 

                //Set to field
                field.Value = filterTags; 
            }
        }

        /// <summary>
        /// Converts tag names into tag ids
        /// </summary>
        protected virtual List<Sitecore.Data.ID> ConvertTagNamesToItemIds(List<string> tagNames)
        {
            // Get the account item
            var accountItem = VideoEntityManager.GetAccountItem(this.InnerItem);
            // Tags are resolved in the tag folder of the account above this playlist.
            var tagsFolder = VideoEntityManager.GetTagFolderItem(accountItem);

            //convert names into ids
            var ids = new List<ID>();
            foreach (var name in tagNames)
            {
                // Each name is looked up on its own; duplicate names give duplicate IDs.
                var tag = VideoEntityManager.GetTagItem(name, tagsFolder);
                if (tag != null)
                    ids.Add(tag.ID);

            }
            return ids;
        }

        /// <summary>
        /// Playlist Type options (as defined by Brightcove API)
        /// </summary>
        public PlaylistTypeOptions PlaylistType
        {
            get
            {
                var retVal = PlaylistTypeOptions.PLAYS_TRAILING_WEEK;
                string playlistType = base["Playlist Type"];
                try
                {
                    // Parse is case-sensitive here, unlike the player enums; an empty or unknown
                    // value defaults to PLAYS_TRAILING_WEEK.
                    retVal = (PlaylistTypeOptions)System.Enum.Parse(typeof(PlaylistTypeOptions), playlistType);
                }
                catch { } // no way to know if parse will succeed silently
                return retVal;
            }
            set { base["Playlist Type"] = value.ToString(); }
        }

        /// <summary>
        /// The unique ID assigned to the playlist by the Brightcove system
        /// </summary>
        public override long BrightcoveId
        {
            get
            {
                long id = 0L;
                // Empty or non-numeric values give 0.
                long.TryParse(base["ID"], out id);
                return id;
            }
            set { base["ID"] = value.ToString(); }
        }

        public List<long> VideoIds
        {
            get
            {
                // Comma-separated longs, e.g. "12,,34" gives [12, 34]; a non-numeric entry makes
                // the getter throw.
                var data = base["Video Ids"].Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                return data.Select(s => System.Convert.ToInt64(s)).ToList();
            }
            set
            {
                Field field = InnerItem.Fields["Video Ids"];

                // Null or empty input resets the field rather than storing an empty string.
                if (value == null || value.Count == 0)
                {
                    field.Reset();
                    return;
                }
                //Concatenate ids using a delimiter of  ,
                var data = string.Join(",", value.Select(id => id.ToString()).ToArray());
                field.Value = data;
            }
        }

        public long AccountId
        {
            get
            {
                long id;
                if (long.TryParse(base["Account Id"], out id))
                    return id;
                else
                    return 0;
            }
            set { base["Account Id"] = value.ToString(); }
        }

        /// <summary>
        /// The URL to the thumbnail (small image associated with the video)
        /// </summary>
        public override string ThumbnailUrl
        {
            get { return base["Thumbnail URL"]; }
            set { base["Thumbnail URL"] = value; }
        }
        #endregion
    }
}
