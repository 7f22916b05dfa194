/*
 * Shows the Brightcove ID, video count and account ID of the playlist item named by the "database"
 * and "id" query strings. On the first request Page_Load fills the literals through
 * SetPlaylistInformationControls. btnUpdate_Click queues a DownloadPlaylistLibrary entry for the
 * playlist's account, found through VideoInboundManager.
 */
using System;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Queue;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public class BrightcovePlaylistTab : System.Web.UI.Page
    {
        private PlaylistItem _currentPlaylistItem;

        private Item _currentItem;
        private AccountItem _accountItem;

        protected System.Web.UI.WebControls.Literal ltlPlaylistID;
        protected System.Web.UI.WebControls.Literal ltlVideos;
        protected System.Web.UI.WebControls.Literal ltlAccount;
        protected System.Web.UI.WebControls.Literal ltlUpdateMessage;
        protected System.Web.UI.WebControls.Literal ltlError;

        #region Properties

        protected virtual PlaylistItem CurrentPlaylistItem
        {
            get
            {
                // The conversion runs only when the current item exists, so a missing item leaves this
                // null, and SetPlaylistInformationControls then shows the exception text.
                if (this._currentPlaylistItem == null && this.CurrentItem != null)
                {
                    this._currentPlaylistItem = this.CurrentItem;
                }
                return this._currentPlaylistItem;
            }
        }

        /// <summary>
        /// The lookup result is cached for the request, but a null result is looked up again on
        /// each access.
        /// </summary>
        protected virtual Item CurrentItem
        {
            get
            {
                if (this._currentItem == null)
                {
                    var database = Factory.GetDatabase(this.Request.QueryString["database"]);
                    this._currentItem = database.Items[this.Request.QueryString["id"]];
                }
                return this._currentItem;
            }
        }

        /// <summary>
        /// A null account is not cached, so each access repeats the lookup.
        /// </summary>
        protected virtual AccountItem AccountItem
        {
            get
            {
                if (this._accountItem == null)
                {
                    this._accountItem = VideoInboundManager.GetAccountItem(this.CurrentItem);
                }
                return this._accountItem;
            }
        }

        #endregion Properties

        #region Methods

        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // The literals are filled only on the first request, so the btnUpdate postback does
            // not read the playlist again.
            if (!IsPostBack)
            {
                this.SetPlaylistInformationControls(this.CurrentPlaylistItem);
            }
        }

        /// <summary>
        /// Any failure, including a null playlist, stops at the first field that fails and shows
        /// the encoded exception. Fields set before that point keep their values.
        /// </summary>
        protected virtual void SetPlaylistInformationControls(PlaylistItem playlistItem)
        {
            try
            {
                this.ltlPlaylistID.Text = playlistItem.BrightcoveId.ToString();
                // "n0" adds group separators without decimals, so 1234 videos show as "1,234" in
                // an en-US culture.
                this.ltlVideos.Text = playlistItem.VideoIds.Count.ToString("n0");
                this.ltlAccount.Text = playlistItem.AccountId.ToString();
            }
            catch (Exception ex)
            {
                this.ltlError.Text = this.Server.HtmlEncode(ex.ToString());
            }
            return;
        }

        protected virtual void btnUpdate_Click(object sender, EventArgs e)
        {
            // The entry names only the publisher and the database, not this playlist, so
            // processing it refreshes the whole playlist library of the account.
            var queueParams = new VideoQueueItemParameters
            {
                Action = VideoQueueActions.DownloadPlaylistLibrary,
                PublisherId = this.AccountItem.PublisherId,
                Database = this.AccountItem.Database
            };
            VideoQueueManager.WriteQueueItemForSitecore(queueParams);
            this.ltlUpdateMessage.Text = "Update queued.";
            return;
        }

        #endregion Methods
    }
}
