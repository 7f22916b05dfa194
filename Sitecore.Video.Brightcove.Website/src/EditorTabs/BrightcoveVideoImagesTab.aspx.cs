/*
 * Shows a video item's thumbnail and still image in a content editor tab, and lets the editor
 * upload another image for that video to Brightcove. The item is found lazily from the database
 * and id query-string values, cached in fields for the rest of the request, and converted to a
 * VideoItem. Both the load handler and the add-image handler read it through those properties.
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
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Tasks.MediaSync;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;

namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public partial class BrightcoveVideoImagesTab: System.Web.UI.Page
    {
        #region Fields

        /// <summary>
        /// Cached per page instance, and ASP.NET creates a new page object for every request, so
        /// this cache never outlives one request.
        /// </summary>
        private VideoItem _currentVideoItem = null;

        private Item _currentItem = null;

        private AccountItem _accountItem = null;

        #endregion


        #region Properties

        protected virtual VideoItem CurrentVideoItem
        {
            get
            {
                if (this._currentVideoItem == null && this.CurrentItem != null)
                {
                    // Relies on an implicit conversion from Item to VideoItem, which is only tried
                    // once an item was found; a missing item leaves this null, and both handlers
                    // then do nothing.
                    this._currentVideoItem = this.CurrentItem;
                }

                return this._currentVideoItem;
            }
        }

        protected virtual Item CurrentItem
        {
            get
            {
                // Only a non-null result is cached, so when the id matches no item every access
                // repeats the lookup.
                if (this._currentItem == null)
                {
                    var database = Sitecore.Configuration.Factory.GetDatabase(Request.QueryString["database"]);
                    this._currentItem = database.Items[Request.QueryString["id"]];
                }

                return this._currentItem;
            }
        }

        protected virtual AccountItem AccountItem
        {
            get
            {
                if (this._accountItem == null && this.CurrentItem != null)
                {
                    this._accountItem = VideoInboundManager.GetAccountItem(this.CurrentItem);
                }

                return this._accountItem;
            }
        }

        #endregion


        #region Event Handlers

        protected virtual void Page_Load(object sender, System.EventArgs e)
        {
            if (this.CurrentVideoItem != null)
            {
                try
                {
                    // Each image panel is shown only when its URL is set, so a video without a
                    // thumbnail or still shows neither panel.
                    if (!String.IsNullOrEmpty(this.CurrentVideoItem.ThumbnailUrl))
                    {
                        this.pnlThumb.Visible = true;
                        this.imgThumb.ImageUrl = this.CurrentVideoItem.ThumbnailUrl;
                    }

                    if (!String.IsNullOrEmpty(this.CurrentVideoItem.VideoStillUrl))
                    {
                        this.pnlStill.Visible = true;
                        this.imgStill.ImageUrl = this.CurrentVideoItem.VideoStillUrl;
                    }
                }
                catch (Exception ex)
                {
                    // The exception text is HTML-encoded before it goes into the literal, so any
                    // markup characters in it are shown as text.
                    this.ltlError.Text = HttpUtility.HtmlEncode(ex.ToString());
                }
            }
        }

        protected virtual void btnAddImage_Click(object sender, System.EventArgs e)
        {
            if (this.CurrentVideoItem == null)
            {
                return;
            }

            // The upload is built in three layers: the image type and reference id, then
            // parameters that add the resize option and name the target video by its Brightcove
            // id, then call args that add the file name and bytes.
            var imageData = new ImageData()
            {
                ImageType = this.iaAdd.Type,
                ReferenceId = this.iaAdd.ReferenceID
            };

            var input = new AddImageParameters()
            {
                Resize = this.iaAdd.Resize,
                ImageData = imageData,
                VideoId = this.CurrentVideoItem.BrightcoveId
            };

            var args = new AddImageCallArgs()
            {
                VideoItem = this.CurrentVideoItem,
                FileName = this.iaAdd.FileName,
                FileBytes = this.iaAdd.FileBytes,
                Parameters = input
            };

            var video = this.CurrentVideoItem;

            if (video == null)
            {
                return;
            }

            // A returned id of 0 is treated as failure, and any other value is taken as success.
            long imageId = VideoOutboundManager.AddImageToVideo(args);

            string message = null;

            if (imageId == 0)
            {
                message = string.Format("Unable to add image to video. The Sitecore log file contains additional information.");
            }
            else
            {
                message = "The image has been uploaded to Brightcove.";
            }

            // Both branches above set a message, so the panel is shown after every upload attempt.
            if (!String.IsNullOrEmpty(message))
            {
                this.pnlImageMessage.Visible = true;
                this.ltlImageMessage.Text = message;
            }

            // The form is cleared whether or not the upload succeeded.
            this.iaAdd.ClearForm();
        }
        
        #endregion
    }
}
