/*
 * Runs the account tab for a Brightcove account item chosen by the "database" and "id" query
 * strings. Page_Load shows the account's video and playlist counts from VideoSearchManager.
 * btnDownload_Click checks the publisher ID and the API settings, then writes a
 * DownloadAccountLibrary entry to the sync queue. btnProcessQueue_Click runs the queue agent at
 * once for this publisher. CurrentItem and AccountItem are loaded on first use and cached for the
 * rest of the request, and every handler reads the account through them.
 */
using System;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.StringExtensions;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Queue;
using Sitecore.Video.Brightcove.Search;
using Sitecore.Video.Brightcove.UI;
using Sitecore.Web.UI.WebControls;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public class BrightcoveAccountTab : System.Web.UI.Page
    {
        #region Fields

        /// <summary>
        /// Per-request caches filled on first access. The page is recreated for each request, so
        /// they never last across postbacks.
        /// </summary>
        private Item _currentItem;

        private AccountItem _accountItem;

        protected System.Web.UI.WebControls.Literal ltlTotalVideos;
        protected System.Web.UI.WebControls.Literal ltlTotalPlaylists;
        protected Sitecore.Web.UI.WebControls.Sublayout scSubSearch;
        protected System.Web.UI.WebControls.Button btnDownload;
        protected System.Web.UI.WebControls.Button btnProcessQueue;
        protected System.Web.UI.WebControls.Literal ltlUpdateMessage;
        protected System.Web.UI.WebControls.Literal ltlError;

        #endregion Fields

        #region Properties

        /// <summary>
        /// A null result is not cached, so every access to a missing item repeats the database
        /// lookup. Factory.GetDatabase with a missing "database" parameter fails before any lookup
        /// happens.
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
        /// The conversion runs only when the current item exists. Otherwise this stays null, and anything
        /// that reads PublisherId from it throws.
        /// </summary>
        protected virtual AccountItem AccountItem
        {
            get
            {
                if (this._accountItem == null && this.CurrentItem != null)
                {
                    this._accountItem = this.CurrentItem;
                }
                return this._accountItem;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Every failure in this block, including a missing item that makes CurrentItem.Name throw,
        /// ends up in ltlError with the full encoded exception text.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The template's standard values item has no real account, so both buttons are
                // disabled and the counts are skipped.
                if (this.CurrentItem.Name.Equals("__Standard Values"))
                {
                    this.btnDownload.Enabled = false;
                    this.btnProcessQueue.Enabled = false;
                    return;
                }
                this.ltlTotalPlaylists.Text = VideoSearchManager.GetPlaylistCount(this.AccountItem).ToString();
                this.ltlTotalVideos.Text = VideoSearchManager.GetVideoCount(this.AccountItem).ToString();
            }
            catch (Exception ex)
            {
                this.ltlError.Text = @"There was an error loading this page. You probably need to set the publisher Id<br/><br/>";
                this.ltlError.Text += this.Server.HtmlEncode(ex.ToString());
            }
        }

        /// <summary>
        /// Checks run in order. A zero publisher ID stops first. Next, the API settings for that ID
        /// must exist. Only then is the queue entry written. The settings object is checked only
        /// for null and is not passed on.
        /// </summary>
        protected virtual void btnDownload_Click(object sender, EventArgs e)
        {
            var publisherId = this.AccountItem.PublisherId;
            if (publisherId == 0)
            {
                this.ltlUpdateMessage.Text = "No publisher ID has been set on the Brightcove Account item {0}.".FormatWith(this.AccountItem.Name);
                this.ltlError.Text = "Check that the Publisher ID field has been set on the item.";
                return;
            }
            var apiAccountSettings = VideoOutboundManager.GetApiAccountSettings(publisherId);
            if (apiAccountSettings == null)
            {
                this.ltlUpdateMessage.Text = "No Brightcove account settings were found for the publisher {0}.".FormatWith(publisherId);
                this.ltlError.Text = "Check that the settings have been specified in the Sitecore.Video.Brightcove.config file.";
                return;
            }

            // The queue entry carries only the action, the publisher and the database, so whoever
            // processes it later works out what to download from those alone.
            var queueParams = new VideoQueueItemParameters
            {
                Action = VideoQueueActions.DownloadAccountLibrary,
                PublisherId = this.AccountItem.PublisherId,
                Database = this.AccountItem.Database
            };

            // A failed queue write shows ex.Message, not the full exception, and replaces the
            // queued message.
            try
            {
                VideoQueueManager.WriteQueueItemForSitecore(queueParams);
                this.ltlUpdateMessage.Text = "A new entry as been added to the sync queue. It will be processed the next time the queue is processed.";
            }
            catch (Exception ex)
            {
                this.ltlUpdateMessage.Text = "Unable to add an entry to the sync queue.";
                this.ltlError.Text = ex.Message;
            }

            return;
        }

        /// <summary>
        /// Processes the queue synchronously within this request for the account's publisher and
        /// database. This handler has no try, so an exception from the agent is not reported in
        /// ltlError, and the success text is set only after ProcessQueue returns.
        /// </summary>
        protected virtual void btnProcessQueue_Click(object sender, EventArgs e)
        {
            var agent = VideoQueueManager.GetProcessQueueAgent();
            agent.ProcessQueue(this.AccountItem.PublisherId, this.AccountItem.InnerItem.Database);
            this.ltlUpdateMessage.Text = "The sync queue has been processed.";
            return;
        }

        #endregion Methods
    }
}
