using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    /// <summary>
    /// Typed access to a video item's fields; most values are stored as text and parsed on read.
    /// </summary>
    public class VideoItem : BaseBrightcoveMediaItem
    {
        public VideoItem(Item innerItem) : base(innerItem)
        {
        }

        /// <summary>
        /// Returns null instead of a wrapper when the item fails IsValidForCast, so callers must
        /// check the result.
        /// </summary>
        public static implicit operator VideoItem(Item item)
        {
            var ret = new VideoItem(item);
            return ret.IsValidForCast(item) ? ret : null;
        }

        #region Overrides of BaseBrightcoveMediaItem

        /// <summary>
        /// Gets or sets the name of the brightcove.
        /// </summary>
        /// <value>
        /// The name of the brightcove.
        /// </value>
        public override string BrightcoveName
        {
            get
            {
                return this["Name"];
            }

            set
            {
                this["Name"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the short description.
        /// </summary>
        /// <value>
        /// The short description.
        /// </value>
        public override string ShortDescription
        {
            get
            {
                return this["Short Description"];
            }

            set
            {
                this["Short Description"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference id.
        /// </summary>
        /// <value>
        /// The reference id.
        /// </value>
        public override string ReferenceId
        {
            get
            {
                return this["Reference Id"];
            }

            set
            {
                this["Reference Id"] = value;
            }
        }

        #endregion Overrides of BaseBrightcoveMediaItem

        /// <summary>
        /// Gets or sets the bc long description.
        /// </summary>
        /// <value>
        /// The bc long description.
        /// </value>
        public string LongDescription
        {
            get
            {
                return this["Long Description"];
            }

            set
            {
                this["Long Description"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the bc economics.
        /// </summary>
        /// <value>
        /// The bc economics.
        /// </value>
        public EconomicsOptions? Economics
        {
            get
            {
                EconomicsOptions? bcEcon = null;
                try
                {
                    // Parsing ignores case; an empty or unknown value makes Enum.Parse throw,
                    // which is swallowed and gives null.
                    bcEcon = (EconomicsOptions)Enum.Parse(typeof(EconomicsOptions), this["Economics"], true);
                }
                catch
                {
                }

                return bcEcon;
            }

            set
            {
                // A null value stores an empty string, which reads back as null.
                this["Economics"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the item state.
        /// </summary>
        /// <value>
        /// The item state.
        /// </value>
        public ItemStateOptions? ItemState
        {
            get
            {
                ItemStateOptions? iState = null;
                try
                {
                    // Same rule as Economics: unreadable text reads back as null.
                    iState = (ItemStateOptions)Enum.Parse(typeof(ItemStateOptions), this["Item State"], true);
                }
                catch
                {
                }

                return iState;
            }

            set
            {
                this["Item State"] = value.ToString();
            }
        }

        /// <summary>
        /// Brightcove Asset Tags for Video or Playlist Items.
        /// </summary>
        public List<string> Tags
        {
            get
            {
                // Returns the stored values split on '|'; these are tag item ids, not the tag
                // names the setter takes.
                var tagField = new DelimitedField(this.InnerItem.Fields["Tags"], '|');

                var tags = new List<string>();
                tags.AddRange(tagField.Items);

                return tags;
            }

            set
            {
                var field = this.InnerItem.Fields["Tags"];

                // A null or empty list resets the field to its standard value rather than storing
                // an empty string.
                if (value == null || value.Count == 0)
                {
                    field.Reset();
                    return;
                }

                // Names are turned into tag item ids before saving, e.g. two names give
                // "{id1}|{id2}".
                var list = this.ConvertTagNamesToItemIds(value);
                var val = string.Join("|", list.Select(id => id.ToString()).ToArray());
                field.Value = val;
            }
        }

        protected virtual List<Data.ID> ConvertTagNamesToItemIds(List<string> tagNames)
        {
            var account = VideoEntityManager.GetAccountItem(this.InnerItem);
            var tagfolder = VideoEntityManager.GetTagFolderItem(account);

            var idList = new List<Data.ID>();
            foreach (var name in tagNames)
            {
                // Names with no existing tag item are dropped silently, so tags must be created
                // before they are assigned.
                var item = VideoEntityManager.GetTagItem(name, tagfolder);
                if (item != null)
                {
                    idList.Add(item.ID);
                }
            }

            return idList;
        }

        /// <summary>
        /// Gets or sets the brightcove id.
        /// </summary>
        /// <value>
        /// The brightcove id.
        /// </value>
        public override long BrightcoveId
        {
            get
            {
                long bid = 0;
                // Empty or non-numeric text reads as 0.
                long.TryParse(this["ID"], out bid);
                return bid;
            }

            set
            {
                this["ID"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the brightcove created date.
        /// </summary>
        /// <value>
        /// The bc created date.
        /// </value>
        public DateTime CreationDate
        {
            get
            {
                var field = (DateField)this.InnerItem.Fields["Creation Date"];
                // An empty date field gives DateTime.MinValue.
                return field.DateTime;
            }

            set
            {
                var field = this.InnerItem.Fields["Creation Date"];
                // Stored in the Sitecore ISO form such as 20240101T120000.
                field.Value = DateUtil.ToIsoDate(value);
            }
        }

        /// <summary>
        /// Gets or sets the brightcove published date.
        /// </summary>
        /// <value>
        /// The bc published date.
        /// </value>
        public DateTime PublishedDate
        {
            get
            {
                var field = (DateField)this.InnerItem.Fields["Published Date"];
                return field.DateTime;
            }

            set
            {
                var field = this.InnerItem.Fields["Published Date"];
                field.Value = DateUtil.ToIsoDate(value);
            }
        }

        /// <summary>
        /// Gets or sets the last brightcove modified date.
        /// </summary>
        /// <value>
        /// The bc last modified date.
        /// </value>
        public DateTime LastModifiedDate
        {
            get
            {
                var field = (DateField)this.InnerItem.Fields["Last Modified Date"];
                return field.DateTime;
            }

            set
            {
                var field = this.InnerItem.Fields["Last Modified Date"];
                field.Value = DateUtil.ToIsoDate(value);
            }
        }

        /// <summary>
        /// Gets or sets the url of the video link.
        /// </summary>
        /// <value>
        /// The bc link url.
        /// </value>
        public string LinkUrl
        {
            get
            {
                return this["Link URL"];
            }

            set
            {
                this["Link URL"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the text of the video link
        /// </summary>
        /// <value>
        /// The bc link text.
        /// </value>
        public string LinkText
        {
            get
            {
                return this["Link Text"];
            }

            set
            {
                this["Link Text"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the brightcove video still url.
        /// </summary>
        /// <value>
        /// The bc video still.
        /// </value>
        public string VideoStillUrl
        {
            get
            {
                return this["Video Still URL"];
            }

            set
            {
                this["Video Still URL"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Length of the video in milliseconds
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public long Length
        {
            get
            {
                long l = 0;
                // Empty or non-numeric text reads as 0; for example "90500" means 90.5 seconds.
                long.TryParse(this["Length"], out l);
                return l;
            }

            set
            {
                this["Length"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the total plays.
        /// </summary>
        /// <value>
        /// The play total.
        /// </value>
        public long PlaysTotal
        {
            get
            {
                long l = 0;
                long.TryParse(this["Plays Total"], out l);
                return l;
            }

            set
            {
                this["Plays Total"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the plays during the trailing week.
        /// </summary>
        /// <value>
        /// The plays trailing week.
        /// </value>
        public long PlaysTrailingWeek
        {
            get
            {
                long l = 0;
                long.TryParse(this["Plays Trailing Week"], out l);
                return l;
            }

            set
            {
                this["Plays Trailing Week"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the url of the thumbnail image.
        /// </summary>
        /// <value>
        /// The bc thumbnail URL.
        /// </value>
        public override string ThumbnailUrl
        {
            get
            {
                return this["Thumbnail URL"];
            }

            set
            {
                this["Thumbnail URL"] = value;
            }
        }
    }
}
