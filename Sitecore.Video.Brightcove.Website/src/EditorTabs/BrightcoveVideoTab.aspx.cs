/*
 * Shows the Brightcove details of the video item named by the "database" and "id" query strings:
 * ID, dates, length, play counts and upload status. Page_Load calls SetVideoInformationControls on
 * every request, postbacks included. That method reads the local fields first and then asks
 * VideoOutboundManager for the upload status. btnUpdate_Click writes a DownloadVideo entry to the
 * sync queue for the video's account, found through VideoInboundManager. The items are loaded on
 * first use and cached for the request.
 */
using System;

using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Queue;

namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public class BrightcoveVideoTab : System.Web.UI.Page
    {
        #region Fields

        /// <summary>
        /// Per-request caches behind the properties below.
        /// </summary>
        private VideoItem _currentVideoItem;

        private Item _currentItem;
        private AccountItem _accountItem;

        protected System.Web.UI.WebControls.Literal ltlVideoID;
        protected System.Web.UI.WebControls.Literal ltlStatus;
        protected System.Web.UI.WebControls.Literal ltlCreation;
        protected System.Web.UI.WebControls.Literal ltlPublished;
        protected System.Web.UI.WebControls.Literal ltlModified;
        protected System.Web.UI.WebControls.Literal ltlLength;
        protected System.Web.UI.WebControls.Literal ltlPlays;
        protected System.Web.UI.WebControls.Literal ltlPlaysTrailing;
        protected System.Web.UI.WebControls.Literal ltlUpdateMessage;
        protected System.Web.UI.WebControls.Literal ltlError;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The conversion runs only when the current item exists, so a missing item leaves this null, and
        /// the try in SetVideoInformationControls then shows the exception text.
        /// </summary>
        protected virtual VideoItem CurrentVideoItem
        {
            get
            {
                if (this._currentVideoItem == null && this.CurrentItem != null)
                {
                    this._currentVideoItem = this.CurrentItem;
                }
                return this._currentVideoItem;
            }
        }

        /// <summary>
        /// A null lookup result is not cached, so each access repeats it.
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

        /// <summary>
        /// DateTime.MinValue means the date is not set and shows the default instead. Any other
        /// date uses the culture's long date pattern "D", which has no time part.
        /// </summary>
        protected virtual string GetDateValueForDisplay(DateTime date, string defaultValue)
        {
            if (date == DateTime.MinValue)
            {
                return defaultValue;
            }
            return date.ToString("D");
        }

        /// <summary>
        /// The displayed fields come from CurrentVideoItem, and the parameter is read only for the
        /// upload-status VideoId. The local fields are set before the outbound status call, so they
        /// still show if that call fails. A failure shows the encoded exception, and fields set
        /// before it keep their values.
        /// </summary>
        protected virtual void SetVideoInformationControls(VideoItem videoItem)
        {
            try
            {
                this.ltlVideoID.Text = CurrentVideoItem.BrightcoveId.ToString();
                this.ltlCreation.Text = this.GetDateValueForDisplay(CurrentVideoItem.CreationDate, "-");
                this.ltlModified.Text = this.GetDateValueForDisplay(CurrentVideoItem.LastModifiedDate, "-");
                this.ltlPublished.Text = this.GetDateValueForDisplay(CurrentVideoItem.PublishedDate, "-");
                this.ltlLength.Text = this.GetVideoLengthForDisplay(CurrentVideoItem);
                this.ltlPlays.Text = CurrentVideoItem.PlaysTotal.ToString("n0");
                this.ltlPlaysTrailing.Text = CurrentVideoItem.PlaysTrailingWeek.ToString("n0");

                var uploadStatusParameters = new GetUploadStatusParameters
                {
                    VideoId = videoItem.BrightcoveId
                };
                var uploadStatusCallArgs = new GetUploadStatusCallArgs
                {
                    VideoItem = CurrentVideoItem,
                    Parameters = uploadStatusParameters
                };

                var uploadStatus = VideoOutboundManager.GetUploadStatus(uploadStatusCallArgs);

                this.ltlStatus.Text = uploadStatus.ToString();
            }
            catch (Exception ex)
            {
                this.ltlError.Text = this.Server.HtmlEncode(ex.ToString());
            }
            return;
        }

        /// <summary>
        /// Length is in milliseconds and is turned into ticks. For example, 3,725,000 ms is
        /// 1:02:05. 125,000 ms has zero hours, so the second format skips argument 0 and gives
        /// "2:05".
        /// </summary>
        protected virtual string GetVideoLengthForDisplay(VideoItem videoItem)
        {
            string format = null;
            var ts = new TimeSpan(videoItem.Length * TimeSpan.TicksPerMillisecond);
            if (ts.Hours > 0)
            {
                format = "{0:D}:{1:D2}:{2:D2}";
            }
            else
            {
                format = "{1:D}:{2:D2}";
            }
            return string.Format(format, ts.Hours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// This runs on postbacks too, so a click on btnUpdate reloads the details and calls
        /// GetUploadStatus again.
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            this.SetVideoInformationControls(CurrentVideoItem);
        }

        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            // The entry carries the account's publisher and database but no video ID, so it does
            // not name this video.
            var queueParams = new VideoQueueItemParameters
            {
                Action = VideoQueueActions.DownloadVideo,
                PublisherId = this.AccountItem.PublisherId,
                Database = this.AccountItem.Database
            };
            VideoQueueManager.WriteQueueItemForSitecore(queueParams);
            this.ltlUpdateMessage.Text = "Update queued.";
        }

        #endregion Methods
    }
}
