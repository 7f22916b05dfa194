/*
 * Renders a Brightcove player preview for the item named by the database and id query-string
 * values. On first load it resolves the item and asks for the player item that applies to it. It
 * copies that player's settings onto the page's player control and then, by the item's template,
 * points the player at a single video or at a playlist. Video player and playlist player items are
 * reduced to the video or playlist they reference and handled like those items. A missing
 * database, item, player, video or playlist, or an unsupported template, writes a message to the
 * error literal and stops before the player gets a video or playlist.
 */
using System;
using System.Xml.XPath;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Runtime.Serialization.Json;
using System.Dynamic;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Data.Managers;
using Sitecore.Diagnostics;
using Sitecore.Pipelines.HttpRequest;
using Sitecore.SecurityModel;
using Sitecore.Sites;
using Sitecore.Shell.Framework;
using Sitecore.Web;
using Sitecore.IO;
using Sitecore.Data;
using Sitecore.Video.Brightcove;
using Sitecore.Video.Brightcove.Queue;
using Sitecore.Video.Brightcove.Tasks.MediaSync;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.UI;

namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public partial class BrightcoveVideoPreviewTab: System.Web.UI.Page
    {
        #region Event Handlers

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Configures the player only on the first request, not on postbacks.
            if (!IsPostBack == true)
            {
                Sitecore.Data.Items.Item item = this.GetDataSourceItem();

                if (item == null)
                {
                    return;
                }

                this.SetVideoPlayerFromDataSourceItem(this.vpPlayer, item);
            }
        }

        #endregion


        #region Methods

        protected virtual Sitecore.Data.Items.Item GetDataSourceItem()
        {
            string databaseName = Request.QueryString["database"];
            Sitecore.Data.Database database = Sitecore.Configuration.Factory.GetDatabase(databaseName);

            // Each lookup failure writes an HTML-encoded message naming the value that was not
            // found and returns null, which makes Page_Load stop.
            if (database == null)
            {
                this.ltlError.Text = HttpUtility.HtmlEncode(string.Format("No database named {0} could be found.", databaseName));
                return null;
            }

            string itemId = Request.QueryString["id"];
            Item item = database.GetItem(itemId);

            if (item == null)
            {
                this.ltlError.Text = HttpUtility.HtmlEncode(string.Format("No item with the id {0} could not be found in the database {1}.", itemId, databaseName));
                return null;
            }
            
            return item;
        }

        protected virtual void SetVideoPlayerFromDataSourceItem(UI.VideoPlayer player, Item dataSourceItem)
        {
            // When no player item is found, the standard values item gets its own message and any
            // other item gets the generic one.
            PlayerItem playerItem = VideoEntityManager.GetPlayerItem(dataSourceItem);

            if (playerItem == null)
            {
                if (dataSourceItem.Name == "__Standard Values")
                {
                    this.ltlError.Text = "Video preview is not available for the standard values item.";
                    return;
                }

                this.ltlError.Text = "No player could be found for this item. Default player may not be set.";
                return;
            }

            // These settings are copied before the template check, so they are applied even when
            // the template turns out to be unsupported.
            player.PlayerID = playerItem.BrightcoveId;
            player.Height = playerItem.Height;
            player.Width = playerItem.Width;
            player.AutoStart = playerItem.AutoStart;
            player.BackColor = playerItem.BackgroundColor;
            player.CssClass = "BrightcoveExperience";
            player.WMode = playerItem.WMode.ToString();

            // Each branch passes the plain Item where a typed item is expected, relying on an
            // implicit conversion for that template. Items of any other template fall through to
            // the unsupported message.
            if (dataSourceItem.TemplateID == BrightcoveTemplates.Video.ID)
            {
                this.HandleVideoItem(dataSourceItem, player, playerItem);
                return;
            }
            else if (dataSourceItem.TemplateID == BrightcoveTemplates.VideoPlayer.ID)
            {
                this.HandleVideoPlayerItem(dataSourceItem, player, playerItem);
                return;
            }
            else if (dataSourceItem.TemplateID == BrightcoveTemplates.Playlist.ID)
            {
                this.HandlePlaylistItem(dataSourceItem, player, playerItem);
                return;
            }
            else if (dataSourceItem.TemplateID== BrightcoveTemplates.PlaylistPlayer.ID)
            {
                this.HandlePlaylistPlayerItem(dataSourceItem, player, playerItem);
                return;
            }

            this.ltlError.Text = string.Format("Preview for items based on the template {0} is not supported.", dataSourceItem.TemplateID);
        }

        protected virtual void HandlePlaylistPlayerItem(PlaylistPlayerItem playlistPlayerItem, UI.VideoPlayer player, PlayerItem playerItem)
        {
            // A playlist player is reduced to the playlist it references and then handled exactly
            // like a playlist item.
            PlaylistItem playlistItem = playlistPlayerItem.PlaylistItem;

            if (playlistItem == null)
            {
                this.ltlError.Text = string.Format("No playlist has been specified for this playlist player.");
                return;
            }

            this.HandlePlaylistItem(playlistItem, player, playerItem);
        }

        protected virtual void HandleVideoPlayerItem(VideoPlayerItem videoPlayerItem, UI.VideoPlayer player, PlayerItem playerItem)
        {
            VideoItem videoItem = videoPlayerItem.VideoItem;

            if (videoItem == null)
            {
                this.ltlError.Text = string.Format("No video has been specified for this video player.", videoPlayerItem.ID);
                return;
            }

            this.HandleVideoItem(videoItem, player, playerItem);
        }

        protected virtual void HandleVideoItem(VideoItem videoItem, UI.VideoPlayer player, PlayerItem playerItem)
        {
            // Single-video mode: VideoList is set to -1 and both playlist collections are emptied,
            // so no playlist setting stays alongside the video id.
            player.VideoID = videoItem.BrightcoveId;
            player.VideoList = -1;
            player.PlaylistCombos.Clear();
            player.PlaylistTabs.Clear();
        }

        protected virtual void HandlePlaylistItem(PlaylistItem playlistItem, UI.VideoPlayer player, PlayerItem playerItem)
        {
            // The player item's playlist type picks the layout. A type outside these three leaves
            // the player with only the copied settings and shows no message.
            switch (playerItem.PlaylistType)
            {
                case PlayerPlaylistTypeOptions.ComboBox:
                    this.HandlePlaylistComboBox(playlistItem, player, playerItem);
                    return;

                case PlayerPlaylistTypeOptions.Tabbed:
                    this.HandlePlaylistTabbed(playlistItem, player, playerItem);
                    return;

                case PlayerPlaylistTypeOptions.VideoList:
                    this.HandlePlaylistVideoList(playlistItem, player, playerItem);
                    return;
            }
        }

        protected virtual void HandlePlaylistComboBox(PlaylistItem playlistItem, UI.VideoPlayer player, PlayerItem playerItem)
        {
            // The combo and tab layouts both set VideoList to -1 and empty the other layout's
            // collection. The new entry is added to its own collection without clearing that
            // collection first.
            player.VideoList = -1;

            PlaylistCombo playlistCombo = new PlaylistCombo(playlistItem.BrightcoveId);

            player.PlaylistCombos.Add(playlistCombo);
            player.PlaylistTabs.Clear();
        }

        protected virtual void HandlePlaylistTabbed(PlaylistItem playlistItem, UI.VideoPlayer player, PlayerItem playerItem)
        {
            player.VideoList = -1;
            player.PlaylistCombos.Clear();

            PlaylistTab playlistTab = new PlaylistTab(playlistItem.BrightcoveId);

            player.PlaylistTabs.Add(playlistTab);
        }

        protected virtual void HandlePlaylistVideoList(PlaylistItem playlistItem, UI.VideoPlayer player, PlayerItem playerItem)
        {
            // Video-list mode reads the playlist item's field named ID and parses it as a long,
            // which throws when that field is empty or not numeric. Both playlist collections are
            // then emptied.
            player.VideoList = long.Parse(playlistItem["ID"]);
            player.PlaylistCombos.Clear();
            player.PlaylistTabs.Clear();
        }

        #endregion
    }
}
