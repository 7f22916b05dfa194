using Sitecore.Data.Fields;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    using Sitecore.Data.Items;
    using Sitecore.Video.Brightcove.Communication;

    /// <summary>
    /// Represents a Player Item in the Sitecore Content Tree
    /// </summary>
    public class PlayerItem : CustomItem
    {
        #region Constructors
        public PlayerItem(Item innerItem) : base(innerItem){}
        #endregion

        public static implicit operator PlayerItem(Item item)
        {
            // Never returns null, with no template check, so any item (even null) becomes a
            // PlayerItem.
            return new PlayerItem(item);
        }

        /// <summary>
        /// Player identifier
        /// </summary>
        public virtual string BrightcoveId
        {
            get { return base["Player ID"]; }
            set { base["Player ID"] = value; }
        }

        /// <summary>
        /// Playlist type options (as defined by Brightcove API)
        /// </summary>
        public PlayerPlaylistTypeOptions PlaylistType
        {
            get
            {
                var retVal = PlayerPlaylistTypeOptions.None;
                try
                {
                    // Case-insensitive parse; an empty or unknown value falls back to None, which
                    // makes the player count as a video player.
                    retVal = (PlayerPlaylistTypeOptions)System.Enum.Parse(typeof(PlayerPlaylistTypeOptions), base["Playlist Type"], true);
                }
                catch { } // no way to know if parse will succeed silently
                return retVal;
            }
        }

        /// <summary>
        /// Width
        /// </summary>
        public int Width
        {
            get
            {
                var retVal = 0;
                // Empty or non-numeric values give 0.
                int.TryParse(base["Width"], out retVal);
                return retVal;
            }
            set { base["Width"] = value.ToString(); }
        }

        /// <summary>
        /// Height
        /// </summary>
        public int Height
        {
            get
            {
                var retVal = 0;
                int.TryParse(base["Height"], out retVal);
                return retVal;
            }
            set { base["Height"] = value.ToString(); }
        }

        /// <summary>
        /// Auto-start option
        /// </summary>
        public bool AutoStart
        {
            get
            {
                Field field = InnerItem.Fields["Auto Start"];
                if (field == null)
                    return false;

                // A missing Auto Start field reads as false, and setting it is silently ignored.
                var cf = new CheckboxField(field);
                return cf.Checked;
            }
            set
            {
                Field field = InnerItem.Fields["Auto Start"];
                if (field == null)
                    return;

                var cf = new CheckboxField(field);
                // Writes to the field directly; the item must be in editing mode for this to take
                // effect.
                cf.Checked = value;
            }
        }

        /// <summary>
        /// Windows Mode (wMode in Brightcove)
        /// </summary>
        public WModeOptions WMode
        {
            get
            {
                var retVal = WModeOptions.Window;
                try
                {
                    // Case-insensitive; an empty or unknown value defaults to Window.
                    retVal = (WModeOptions)System.Enum.Parse(typeof(WModeOptions), base["WMode"], true);
                }
                catch { } // no way to know if parse will succeed silently
                return retVal;
            }
            set { base["WMode"] = value.ToString(); }
        }

        /// <summary>
        /// Background Color
        /// </summary>
        public string BackgroundColor
        {
            get { return base["Background Color"]; }
            set { base["Background Color"] = value; }
        }


        /// <summary>
        /// Returns True if playlist type is none
        /// </summary>
        public virtual bool IsVideoPlayer
        {
            get
            {
                return PlaylistType == PlayerPlaylistTypeOptions.None;
            }
        }

        /// <summary>
        /// Returns True if playlist type is comboBox, tabbed, or video list
        /// </summary>
        public virtual bool IsPlaylistPlayer
        {
            get
            {
                // Playlist types other than None, ComboBox, Tabbed and VideoList give false here
                // and also false for IsVideoPlayer.
                var retVal = false;

                if (PlaylistType == PlayerPlaylistTypeOptions.ComboBox)
                    retVal = true;
                else if (PlaylistType == PlayerPlaylistTypeOptions.Tabbed)
                    retVal = true;
                else if (PlaylistType == PlayerPlaylistTypeOptions.VideoList)
                    retVal = true;

                return retVal;
            }
        }
    }
}
