/*
 * Base Sheer dialog that lets an editor pick a Brightcove player plus a video or playlist and
 * turns that choice into JavaScript-escaped player markup. OnLoad runs its setup only on the first
 * request, not on postback events. It reads the query string to preselect the video, player and
 * playlists, to fill the window-mode combobox from settings items, and to set autostart and
 * background color. When OK is pressed, subclasses call GetMarkup. GetMarkup chains
 * GetSelectedPlayerItem, GetSelectedMediaItem, GetVideoPlayerOptions and
 * VideoPlayerManager.GetRenderedPlayer, and any step that returns null stops the chain after
 * alerting the user. Mode is kept in ServerProperties across requests and decides how OK and
 * Cancel close the dialog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.HtmlControls;
using Sitecore.Video.Brightcove.Player;
using Sitecore.Web;
using Sitecore.Web.UI.HtmlControls;
using Sitecore.Web.UI.Pages;
using Sitecore.Web.UI.Sheer;
using Sitecore.Web.UI.WebControls;


namespace Sitecore.Video.Brightcove.XmlControls
{
    /// <summary>
    ///     Base Video Form.
    /// </summary>
    public abstract class BaseVideoForm : DialogForm
    {
        #region Controls

        /// <summary>
        /// The three data contexts feed the video, player and playlist trees; OnLoad moves their
        /// Folder to preselect items named in the query string.
        /// </summary>
        protected DataContext VideoDataContext;
        protected DataContext PlayerDataContext;
        protected DataContext PlaylistDataContext;
        /// <summary>
        /// The silo's selection is read later from the posted form field "&lt;ID&gt;_Value" as a
        /// pipe-separated list, of which only the first entry is used.
        /// </summary>
        protected SiloMultilist VideoSilo;
        protected TreePicker PlayerTreeview;
        protected TreeviewEx PlaylistTreeview;
        protected Scrollbox SelectedList;
        protected Checkbox chkAutoStart;
        protected Edit txtBGColor;
        /// <summary>
        /// Filled in OnLoad from window-mode settings items; the selected header is later parsed as
        /// a WModeOptions name, so setting names must match those members ignoring case.
        /// </summary>
        protected Combobox WMode;

        #endregion

        /// <summary>
        /// Backing field for Database, filled lazily from the client content database.
        /// </summary>
        private Database _database;

        /// <summary>
        ///     Handles a click on the Cancel button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        protected override void OnCancel(object sender, EventArgs args)
        {
            Assert.ArgumentNotNull(sender, "sender");
            Assert.ArgumentNotNull(args, "args");
            // In webedit mode the base DialogForm closes the dialog; in the shell the client-side
            // scCancel script handles closing instead.
            if (Mode == "webedit")
            {
                base.OnCancel(sender, args);
                return;
            }
            SheerResponse.Eval("scCancel()");
        }

        /// <summary>
        ///     Raises the load event.
        /// </summary>
        /// <param name="e">
        ///     The <see cref="T:System.EventArgs" /> instance containing the event data.
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            Assert.ArgumentNotNull(e, "e");

            base.OnLoad(e);

            // Postback events skip the setup so query-string defaults do not overwrite what the
            // user has changed in the dialog.
            if (Context.ClientPage.IsEvent)
            {
                return;
            }

            // Stored through the Mode setter in ServerProperties, so OnOK and OnCancel still see
            // it on later requests.
            Mode = WebUtil.GetQueryString("mo");
            VideoDataContext.GetFromQueryString();
            PlayerDataContext.GetFromQueryString();
            PlaylistDataContext.GetFromQueryString();

            // "video" carries a Brightcove ID; only when it parses as a long and maps to an item
            // does the video tree open at that item, otherwise the tree keeps its default folder.
            long brightcoveId = -1;
            if (long.TryParse(WebUtil.GetQueryString("video"), out brightcoveId))
            {
                VideoItem videoItem = VideoEntityManager.GetVideoItem(brightcoveId, Database);
                if (videoItem != null)
                {
                    VideoDataContext.Folder = videoItem.InnerItem.ID.ToString();
                }
            }

            long playerId = -1;
            if (long.TryParse(WebUtil.GetQueryString("player"), out playerId))
            {
                PlayerItem playerItem = VideoEntityManager.GetPlayerItem(playerId, Database);
                if (playerItem != null)
                {
                    PlayerDataContext.Folder = playerItem.InnerItem.ID.ToString();
                }
            }

            // "playlists" is a comma-separated list of Brightcove IDs with empty entries dropped,
            // so "12,,34" yields two IDs; each ID that resolves is checked in the tree and also
            // becomes the Folder, so the last match decides where the tree opens.
            var playlistIds = WebUtil.GetQueryString("playlists").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var playlistId in playlistIds)
            {
                var playlistSitecoreId = -1L;
                if (long.TryParse(playlistId, out playlistSitecoreId))
                {
                    var playlistItem = VideoEntityManager.GetPlaylistItem(playlistSitecoreId, Database);
                    if (playlistItem != null)
                    {
                        PlaylistDataContext.Folder = playlistItem.ID.ToString();
                        PlaylistTreeview.SelectedIDs.Add(playlistItem.ID.ToString());
                    }
                }
            }

            //Query string properties.
            var wModeSettings = Database.Items[PlayerDataContext.Root + "/Settings/WMode"];
            var wMode = WebUtil.GetQueryString("wmode");
            // The settings folder sits at the player data context's Root plus "/Settings/WMode";
            // if it is missing, the combobox stays empty. Each child becomes an entry whose Header
            // is the item name and which is preselected when its display name equals the "wmode"
            // parameter ignoring case.
            if (wModeSettings != null)
            {
                foreach (Item setting in wModeSettings.Children)
                {
                    ListItem li = new ListItem();
                    li.Header = setting.Name;
                    li.Value = setting.ID.ToString();
                    // Each added list item needs its own control ID, generated with the "I"
                    // prefix.
                    li.ID = Sitecore.Web.UI.HtmlControls.Control.GetUniqueID("I");
                    li.Selected = (setting.DisplayName.ToLower().Equals(wMode.ToLower()));
                    WMode.Controls.Add(li);
                }
            }

            #region autostart
            string autoStart = WebUtil.GetQueryString("autostart");
            try
            {
                // Only "true" in any casing checks the box; any other value unchecks it. An
                // exception is swallowed and leaves the checkbox as it was.
                chkAutoStart.Checked = (autoStart.ToLower() == "true");
            }
            catch
            {
                //Silence.
            }
            #endregion

            #region bgcolor
            // The value is URL-decoded, so "%23000000" becomes "#000000"; an empty value falls
            // back to white, "#ffffff".
            var backColor = HttpUtility.UrlDecode(WebUtil.GetQueryString("bgcolor"));
            try
            {
                txtBGColor.Value = (backColor == "" ? "#ffffff" : backColor);
            }
            catch
            {
                txtBGColor.Value = "#ffffff";
            }
            #endregion
        }

        /// <summary>
        /// Combines the player item's ID and size with the dialog's color, autostart and
        /// window-mode inputs. Enum.Parse throws when the selected header is not a WModeOptions
        /// name. A fresh GUID becomes the object tag ID on every call, so two embeds on one page
        /// get distinct IDs. InsertVideoForm overrides this method to add link rendering.
        /// </summary>
        protected virtual VideoPlayerOptions GetVideoPlayerOptions(PlayerItem playerItem, BaseBrightcoveMediaItem mediaItem)
        {
            VideoPlayerOptions options = new VideoPlayerOptions
                                             {
                                                 PlayerId = playerItem.BrightcoveId,
                                                 Height = playerItem.Height,
                                                 Width = playerItem.Width,
                                                 BackgroundColor = txtBGColor.Value,
                                                 AutoStart = chkAutoStart.Checked,
                                                 WMode = (WModeOptions)Enum.Parse(typeof(WModeOptions), this.WMode.SelectedItem.Header, true),
                                                 ObjectTagId = Guid.NewGuid().ToString(),
                                                 PlaylistType = playerItem.PlaylistType
                                             };

            // The media id goes to a different option per playlist type: a single video id, a
            // one-item playlist list, or the playlist id for VideoList.
            switch (options.PlaylistType)
            {
                case PlayerPlaylistTypeOptions.None:
                    options.VideoId = mediaItem.BrightcoveId;
                    break;
                case PlayerPlaylistTypeOptions.ComboBox:
                case PlayerPlaylistTypeOptions.Tabbed:
                    options.PlaylistIds = new List<long> { mediaItem.BrightcoveId };
                    break;
                case PlayerPlaylistTypeOptions.VideoList:
                    options.PlaylistId = mediaItem.BrightcoveId;
                    break;
                default:
                    // Any PlaylistType value outside the four known members is rejected here.
                    throw new ArgumentOutOfRangeException();
            }

            return options;
        }

        /// <summary>
        /// The player's kind decides which selection is required. A video player needs a video, and
        /// a playlist player needs exactly one playlist, so checking two playlists gives an alert
        /// and null. Both selections are read before branching, whatever the player kind. A null
        /// result always comes after an alert has been shown.
        /// </summary>
        protected virtual BaseBrightcoveMediaItem GetSelectedMediaItem(PlayerItem playerItem, Database database)
        {
            BaseBrightcoveMediaItem selectedMediaItem = null;

            VideoItem selectedVideoItem = GetSelectedVideoItem(database);
            List<PlaylistItem> selectedPlaylistItems = GetSelectedPlaylistItems(database);

            // We're using a video player so grab the selected video
            if (playerItem.IsVideoPlayer)
            {
                if (selectedVideoItem == null)
                {
                    SheerResponse.Alert("The selected player requires a video be selected.");
                    return null;
                }

                selectedMediaItem = selectedVideoItem;
            }
            // We're using a playlist player so grab the selected playlist
            else if (playerItem.IsPlaylistPlayer)
            {
                if (selectedPlaylistItems == null || selectedPlaylistItems.Count != 1)
                {
                    SheerResponse.Alert("The selected player requires one playlist be selected.");
                    return null;
                }

                selectedMediaItem = selectedPlaylistItems[0];
            }
            else
            {
                SheerResponse.Alert("The selected player is neither a video nor a playlist player.");
                return null;
            }

            // A final guard in case a branch assigned null; it alerts just like the earlier
            // checks.
            if (selectedMediaItem == null)
            {
                SheerResponse.Alert("A media item must be selected.");
                return null;
            }
            return selectedMediaItem;
        }

        /// <summary>
        /// Returns null whenever the player or media lookup failed, since those lookups have
        /// already alerted the user. Otherwise the rendered markup is escaped with
        /// StringUtil.EscapeJavascriptString, so OnOK can pass it straight into a client script
        /// call.
        /// </summary>
        protected virtual string GetMarkup()
        {
            PlayerItem playerItem = GetSelectedPlayerItem(Database);

            if (playerItem == null)
            {
                return null;
            }

            BaseBrightcoveMediaItem mediaItem = GetSelectedMediaItem(playerItem, Database);

            if (mediaItem == null)
            {
                return null;
            }

            VideoPlayerOptions options = GetVideoPlayerOptions(playerItem, mediaItem);

            var markup = VideoPlayerManager.GetRenderedPlayer(options);

            return StringUtil.EscapeJavascriptString(markup);
        }

        /// <summary>
        ///     Gets the selected player item.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <returns>Returns the selected player item if it exists.  Null otherwise.</returns>
        protected virtual PlayerItem GetSelectedPlayerItem(Database database)
        {
            //Get the selected player item.
            Item selectedItem = database.Items[PlayerTreeview.Value];
            // The tree value can be any item, such as a folder, so only items based on the Player
            // template are accepted. The return relies on Item converting implicitly to
            // PlayerItem.
            if (selectedItem != null && selectedItem.TemplateID == BrightcoveTemplates.Player.ID)
            {
                return selectedItem;
            }

            // Reached for an empty selection, an unknown ID, or a non-player item.
            SheerResponse.Alert("Select a player.");
            return null;
        }

        /// <summary>
        ///     Gets the selected playlist items.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <returns>The selected playlist.</returns>
        protected virtual List<PlaylistItem> GetSelectedPlaylistItems(Database database)
        {
            // Each checked tree item is converted to PlaylistItem and null conversions are
            // skipped, so the list returned may be empty but is never null.
            var selectedItems = PlaylistTreeview.GetSelectedItems();
            List<PlaylistItem> results = new List<PlaylistItem>();

            PlaylistItem playlistItem;
            foreach (var selectedItem in selectedItems)
            {
                playlistItem = selectedItem;
                if (playlistItem != null)
                {
                    results.Add(playlistItem);
                }
            }
            return results;
        }

        /// <summary>
        ///     Gets the selected video item.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <returns>The selected video item.</returns>
        protected virtual VideoItem GetSelectedVideoItem(Database database)
        {
            // Reads the silo's posted value and takes the first pipe-separated entry as the item
            // ID, so "{A}|{B}" picks {A}.
            var value = Context.ClientPage.ClientRequest.Form[VideoSilo.ID + "_Value"];
            var values = value.Split(new[] { '|' });
            if (values.Length == 0)
            {
                SheerResponse.Alert("Select a video.");
                return null;
            }
            Item selectedItem = database.Items[values[0]];
            // A missing item or one with a non-video template returns null without an alert;
            // GetSelectedMediaItem then alerts for video players.
            if (selectedItem == null || selectedItem.TemplateID != BrightcoveTemplates.Video.ID)
            {
                return null;
            }

            return selectedItem;
        }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>The mode.</value>
        protected virtual string Mode
        {
            get
            {
                // Falls back to "shell" when no mode was stored, so only an explicit "webedit"
                // takes the DialogForm path.
                string mode = StringUtil.GetString(base.ServerProperties["Mode"]);
                if (!string.IsNullOrEmpty(mode))
                {
                    return mode;
                }
                return "shell";
            }
            set
            {
                Assert.ArgumentNotNull(value, "value");
                base.ServerProperties["Mode"] = value;
            }
        }

        /// <summary>
        ///     Gets or sets the database.
        /// </summary>
        /// <value>The database.</value>
        protected virtual Database Database
        {
            get
            {
                // Resolved once per form instance on first use; the setter can replace it.
                if (_database == null)
                {
                    _database = Client.ContentDatabase;
                }
                return _database;
            }
            set { _database = value; }
        }
    }
}
