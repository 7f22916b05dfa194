using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Data;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Player;

namespace Sitecore.Video.Brightcove.UI
{
    /// <summary>
    /// Shows a player of the video service on a page, embedded (VideoPlayerManager, the
    /// brightcoveRenderPlayer pipeline): one video (VideoID), the videos of a playlist (VideoList), or
    /// playlists as tabs (PlaylistTabs) or in a combo box (PlaylistCombos). -1 in VideoID or VideoList
    /// means none. Without a PlayerID nothing is shown.
    /// </summary>
    public class VideoPlayer : WebControl
    {
        public VideoPlayer()
        {
            this.VideoID = -1;
            this.VideoList = -1;
            this.PlaylistCombos = new List<PlaylistCombo>();
            this.PlaylistTabs = new List<PlaylistTab>();
        }

        public string PlayerID { get; set; }

        public long VideoID { get; set; }

        public long VideoList { get; set; }

        public bool AutoStart { get; set; }

        /// <summary>
        /// The background color of the player, an HTML color in hex format.
        /// </summary>
        public new string BackColor { get; set; }

        /// <summary>
        /// A name of WModeOptions (any case); Window when it names none.
        /// </summary>
        public string WMode { get; set; }

        public List<PlaylistCombo> PlaylistCombos { get; private set; }

        public List<PlaylistTab> PlaylistTabs { get; private set; }

        protected override void Render(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(this.PlayerID))
            {
                return;
            }

            writer.Write(VideoPlayerManager.GetRenderedPlayer(this.GetVideoPlayerOptions()));
        }

        /// <summary>
        /// The options of the player; its scripts are those of the context's content database.
        /// </summary>
        protected virtual VideoPlayerOptions GetVideoPlayerOptions()
        {
            Database database = Sitecore.Context.ContentDatabase ?? Sitecore.Context.Database;
            var options = new VideoPlayerOptions
            {
                VideoPlayerRenderType = VideoPlayerRenderType.Embedded,
                DatabaseName = database == null ? null : database.Name,
                ObjectTagId = this.ClientID,
                PlayerId = this.PlayerID,
                VideoId = this.VideoID,
                PlaylistId = this.VideoList,
                Width = (int)this.Width.Value,
                Height = (int)this.Height.Value,
                AutoStart = this.AutoStart,
                BackgroundColor = this.BackColor
            };

            WModeOptions wMode;
            if (Enum.TryParse(this.WMode, true, out wMode))
            {
                options.WMode = wMode;
            }

            if (this.PlaylistTabs.Count > 0)
            {
                options.PlaylistType = PlayerPlaylistTypeOptions.Tabbed;
                options.PlaylistIds = this.PlaylistTabs.Select(tab => tab.PlaylistId).ToList();
            }
            else if (this.PlaylistCombos.Count > 0)
            {
                options.PlaylistType = PlayerPlaylistTypeOptions.ComboBox;
                options.PlaylistIds = this.PlaylistCombos.Select(combo => combo.PlaylistId).ToList();
            }
            else if (this.VideoList != -1)
            {
                options.PlaylistType = PlayerPlaylistTypeOptions.VideoList;
            }

            return options;
        }
    }
}
