/*
 * Runs the playlist library tab for the item named by the "database" and "id" query strings.
 * Page_Load shows the account's playlist count and the create panel. btnAddPlaylist_Click sends a
 * new playlist built from the PlaylistAddUpdate control through VideoOutboundManager and then
 * recounts. btnUpdatePlaylists_Click queues a DownloadPlaylistLibrary entry, and
 * btnProcessQueue_Click runs the queue agent at once. CurrentItem, CurrentPlaylistLibraryItem and
 * AccountItem are loaded on first use and cached for the request.
 */
using System;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Queue;
using Sitecore.Video.Brightcove.Search;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public class BrightcovePlaylistLibraryTab : System.Web.UI.Page
    {
        #region Private Data

        /// <summary>
        /// Per-request caches behind the properties below. Each is filled on first access.
        /// </summary>
        private PlaylistLibraryItem _currentPlaylistLibraryItem;

        private Item _currentItem;
        private AccountItem _accountItem;

        #endregion Private Data

        protected System.Web.UI.WebControls.Literal ltlTotalPlaylists;
        protected System.Web.UI.WebControls.Button btnUpdatePlaylists;
        protected System.Web.UI.WebControls.Button btnProcessQueue;
        protected System.Web.UI.WebControls.Panel pnlCreate;
        protected Sitecore.Video.Brightcove.UI.PlaylistAddUpdate plPlaylist;
        protected System.Web.UI.WebControls.Button btnAddPlaylist;
        protected System.Web.UI.WebControls.Literal ltlMessage;
        protected System.Web.UI.WebControls.Literal ltlUpdateMessage;
        protected System.Web.UI.WebControls.Literal ltlError;

        #region Properties

        protected virtual PlaylistLibraryItem CurrentPlaylistLibraryItem
        {
            get
            {
                // The conversion runs only when the current item exists. A missing item leaves this
                // null.
                if (this._currentPlaylistLibraryItem == null && this.CurrentItem != null)
                {
                    this._currentPlaylistLibraryItem = this.CurrentItem;
                }
                return this._currentPlaylistLibraryItem;
            }
        }

        /// <summary>
        /// A missing item is not cached as null, so each access repeats the lookup.
        /// </summary>
        protected virtual Item CurrentItem
        {
            get
            {
                if (this._currentItem == null)
                {
                    var database = Factory.GetDatabase(this.Request.QueryString["database"]);
                    var currentItem = database.Items[this.Request.QueryString["id"]];
                    this._currentItem = currentItem;
                }
                return this._currentItem;
            }
        }

        /// <summary>
        /// The account is found from CurrentItem through VideoEntityManager. A null result is not
        /// cached and is fetched again on the next access.
        /// </summary>
        protected virtual AccountItem AccountItem
        {
            get
            {
                if (this._accountItem == null)
                {
                    this._accountItem = VideoEntityManager.GetAccountItem(this.CurrentItem);
                }
                return this._accountItem;
            }
        }

        #endregion Properties

        #region Methods

        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // This check sits outside the try, so a missing item throws here rather than being
            // written to ltlError. Standard values disables adding and updating and hides the
            // create panel.
            if (this.CurrentItem.Name.Equals("__Standard Values"))
            {
                this.btnAddPlaylist.Enabled = false;
                this.btnUpdatePlaylists.Enabled = false;
                this.pnlCreate.Visible = false;
                return;
            }
            try
            {
                // The create panel is shown only after the count succeeds. A failure leaves it as
                // the markup declares it and shows the encoded exception.
                this.ltlTotalPlaylists.Text = VideoSearchManager.GetPlaylistCount(this.AccountItem).ToString();
                this.pnlCreate.Visible = true;
            }
            catch (Exception ex)
            {
                this.ltlError.Text = this.Server.HtmlEncode(ex.ToString());
            }
        }

        /// <summary>
        /// Loads the item again through Database.GetDatabase and a new ID instead of using
        /// CurrentItem. new ID throws when "id" is not a GUID, and the explicit cast turns the Item
        /// into a PlaylistLibraryItem.
        /// </summary>
        protected virtual PlaylistLibraryItem GetPlaylistLibraryItem()
        {
            var database = Database.GetDatabase(this.Request.QueryString["database"]);
            var itemId = new ID(this.Request.QueryString["id"]);
            return (PlaylistLibraryItem)database.GetItem(itemId);
        }

        /// <summary>
        /// None of the steps here is inside a try, so an exception from the outbound call or the
        /// recount ends the request. The playlist fields are copied as they stand from the
        /// PlaylistAddUpdate control.
        /// </summary>
        protected virtual void btnAddPlaylist_Click(object sender, EventArgs e)
        {
            VideoOutboundManager.GetApiAccountSettings(this.AccountItem.PublisherId);
            var addPlaylistParams = new CreatePlaylistCallArgs
            {
                PlaylistLibraryItem = this.GetPlaylistLibraryItem()
            };
            var playlistData = new PlaylistData
            {
                PlaylistName = this.plPlaylist.PlaylistName,
                ReferenceId = this.plPlaylist.ReferenceID,
                ShortDescription = this.plPlaylist.ShortDescription,
                FilterTags = this.plPlaylist.FilterTags,
                PlaylistType = this.plPlaylist.PlaylistType
            };
            addPlaylistParams.Parameters = new CreatePlaylistParameters
            {
                PlaylistData = playlistData
            };

            var newPlaylist = VideoOutboundManager.CreatePlaylist(addPlaylistParams);
            // A null result means the playlist was not created. The form is left filled so the
            // user can try again.
            if (newPlaylist == null)
            {
                this.ltlError.Text = $"Unable to add playlist. The Sitecore log file contains additional information.";
                return;
            }
            this.plPlaylist.ClearForm();
            this.ltlUpdateMessage.Text = $"New playlist {newPlaylist.BrightcoveId} was successfully added to Brightcove.";
            // The count is taken again from the account of the library item used in the call, so
            // the total includes the new playlist as far as the search reflects it.
            var accountItem = VideoEntityManager.GetAccountItem(addPlaylistParams.PlaylistLibraryItem.InnerItem);
            this.ltlTotalPlaylists.Text = VideoSearchManager.GetPlaylistCount(accountItem).ToString();
        }

        /// <summary>
        /// This only writes a DownloadPlaylistLibrary entry. Nothing is downloaded until the queue
        /// is processed, for example with btnProcessQueue.
        /// </summary>
        protected virtual void btnUpdatePlaylists_Click(object sender, EventArgs e)
        {
            var queueParams = new VideoQueueItemParameters
            {
                Action = VideoQueueActions.DownloadPlaylistLibrary,
                PublisherId = this.AccountItem.PublisherId,
                Database = this.AccountItem.Database
            };
            VideoQueueManager.WriteQueueItemForSitecore(queueParams);
            this.ltlUpdateMessage.Text = "Update queued.";
        }

        /// <summary>
        /// Runs synchronously, without a try, for the account's publisher and database.
        /// </summary>
        protected virtual void btnProcessQueue_Click(object sender, EventArgs e)
        {
            var agent = VideoQueueManager.GetProcessQueueAgent();
            agent.ProcessQueue(this.AccountItem.PublisherId, this.AccountItem.Database);
            this.ltlUpdateMessage.Text = "Queue processed.";
        }

        #endregion Methods
    }
}
