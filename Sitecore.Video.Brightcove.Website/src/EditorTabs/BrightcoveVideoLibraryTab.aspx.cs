/*
 * Serves the content editor tab of a video library item. It shows how many videos the owning
 * account has and uploads to Brightcove either one video with editor-entered metadata or several
 * files with default metadata. It also lets the editor queue a forced content update for the
 * account, or run the queue at once. The current item comes from the database and id query-string
 * values and is cached per request, and the account item is derived from it. The upload handlers
 * look the library item up again through GetVideoLibraryItem and recompute the shown count from
 * its account after uploading.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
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
using Sitecore.Video.Brightcove.Search;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;
using Telerik.Web.UI;
using Sitecore.Search;

namespace Sitecore.Video.Brightcove.Website.EditorTabs
{
    public partial class BrightcoveVideoLibraryTab: System.Web.UI.Page
    {
        #region Fields

        VideoLibraryItem _currentVideoLibraryItem = null;

        Item _currentItem = null;

        AccountItem _accountItem = null;

        #endregion


        #region Properties
        
        protected virtual VideoLibraryItem CurrentVideoLibraryItem
        {
            get
            {
                if (this._currentVideoLibraryItem == null && this.CurrentItem != null)
                {
                    // Relies on an implicit conversion from Item to VideoLibraryItem, which is
                    // only tried when an item was found.
                    this._currentVideoLibraryItem = this.CurrentItem;
                }

                return this._currentVideoLibraryItem;
            }
        }

        protected virtual Item CurrentItem
        {
            get
            {
                if (this._currentItem == null)
                {
                    var database = Sitecore.Configuration.Factory.GetDatabase(Request.QueryString["database"]);
                    // Only a non-null result is cached, so an id that matches no item is looked up
                    // again on every access.
                    this._currentItem = database.Items[Request.QueryString["id"]];
                }

                return this._currentItem;
            }
        }

        protected virtual AccountItem AccountItem
        {
            get
            {
                if (this._accountItem == null)
                {
                    // Resolved from CurrentItem on first use and then reused by the update and
                    // queue handlers, so both act on the same publisher and database.
                    this._accountItem =  VideoEntityManager.GetAccountItem(this.CurrentItem);
                }

                return this._accountItem;
            }
        }
        
        #endregion


        #region Event Handlers
        
        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // For the standard values item, both action buttons are disabled and the video
                // count is never looked up.
                if (this.CurrentItem.Name.Equals("__Standard Values"))
                {
                    this.btnAddVideo.Enabled = false;
                    this.btnUpdate.Enabled = false;
                    return;
                }

                // Any failure here, including a missing current item, is caught below and shown
                // HTML-encoded in the error literal.
                int videoCount = VideoSearchManager.GetVideoCount(this.AccountItem);

                this.ltlTotalVideos.Text = videoCount.ToString();
            }
            catch (Exception ex)
            {
                this.ltlError.Text = HttpUtility.HtmlEncode(ex.ToString());
            }
        }

        protected virtual VideoLibraryItem GetVideoLibraryItem()
        {
            // Looks the item up afresh instead of using CurrentItem. new ID throws when the id
            // query value is not a valid ID, and the return converts the Item implicitly to a
            // VideoLibraryItem.
            Database database = Sitecore.Data.Database.GetDatabase(Request.QueryString["database"]);
            ID id = new ID(Request.QueryString["id"]);
            return database.GetItem(id);
        }

        protected virtual void btnAddVideo_Click(object sender, EventArgs e)
        {
            var args = new CreateVideoCallArgs();
            args.VideoLibraryItem = this.GetVideoLibraryItem();
            args.FileName = this.uvVideo.FileName;
            args.FileBytes = this.uvVideo.FileBytes;

            var videoData = new VideoData();
            videoData.VideoName = this.uvVideo.VideoName;
            videoData.ReferenceId = this.uvVideo.ReferenceID;
            videoData.ShortDescription = this.uvVideo.ShortDescription;
            videoData.LongDescription = this.uvVideo.LongDescription;
            videoData.Tags = this.uvVideo.Tags;
            videoData.Economics = this.uvVideo.Economics;
            // Single uploads are always created in the active state.
            videoData.ItemState = ItemStateOptions.ACTIVE;

            var parameters = new CreateVideoParameters();
            parameters.VideoData = videoData;
            args.Parameters = parameters;

            var response = VideoOutboundManager.CreateVideo(args);

            // A null response means the create call failed; the form is not cleared, so the
            // entered values stay for another attempt.
            if (response == null)
            {
                this.ltlError.Text = string.Format("Unable to add video. The Sitecore log file contains additional information.");
                return;
            }

            this.uvVideo.ClearForm();

            this.ltlUpdateMessage.Text = string.Format("New video {0} was successfully added to Brightcove.", response.BrightcoveId);

            // The account is resolved from the library item, and the total is recomputed after the
            // upload.
            var accountItem = VideoEntityManager.GetAccountItem(args.VideoLibraryItem.InnerItem);
            int videoCount = VideoSearchManager.GetVideoCount(accountItem);
            this.ltlTotalVideos.Text = videoCount.ToString();
        }

        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            var data = new VideoQueueItemParameters();
            // Only writes a ForceContent entry to the queue for this account's publisher and
            // database; the queue itself is not processed by this handler.
            data.Action = VideoQueueActions.ForceContent;
            data.PublisherId = this.AccountItem.PublisherId;
            data.Database = this.AccountItem.Database;

            VideoQueueManager.WriteQueueItemForSitecore(data);

            this.ltlUpdateMessage.Text = "Update queued.";
        }

        protected void btnProcessQueue_Click(object sender, EventArgs e)
        {
            // Processes the queue inside this request, limited to the current account's publisher
            // and database.
            ProcessQueueAgent agent = VideoQueueManager.GetProcessQueueAgent();
            agent.ProcessQueue(this.AccountItem.PublisherId, this.AccountItem.Database);

            this.ltlUpdateMessage.Text = "Queue processed.";
        }
        
        protected void btnAddMultipleVideos_Click(object sender, EventArgs e)
        {
            if (this.ruUploadMultipleVideos.UploadedFiles.Count == 0)
            {
                return;
            }

            VideoLibraryItem folder = this.GetVideoLibraryItem();

            UploadedFileCollection files = this.ruUploadMultipleVideos.UploadedFiles;
            // Counts down from the total on each successful upload, so what remains is the number
            // of failures. For 3 files where one create call returns null, it ends at 1 and the
            // error reports 1 of 3.
            int filesForFail = files.Count;

            foreach (UploadedFile file in files)
            {
                var args = new CreateVideoCallArgs();
                args.VideoLibraryItem = folder;
                args.FileName = file.GetName();
                // An exception from GetFileBytes leaves the handler, so later files are not
                // uploaded and neither the count nor a message is updated.
                args.FileBytes = this.GetFileBytes(file);
                
                var videoData = new VideoData();
                // Bulk uploads have no metadata form: the file name becomes the video name, the
                // text fields are empty, there are no tags and economics is null.
                videoData.VideoName = args.FileName;
                videoData.ReferenceId = string.Empty;
                videoData.ShortDescription = string.Empty;
                videoData.LongDescription = string.Empty;
                videoData.Tags = new List<string>();
                videoData.Economics = null;
                videoData.ItemState = ItemStateOptions.ACTIVE;

                var parameters = new CreateVideoParameters();
                parameters.VideoData = videoData;
                args.Parameters = parameters;

                var response = VideoOutboundManager.CreateVideo(args);

                if (response != null)
                {
                    filesForFail--;
                }
            }

            var accountItem = VideoEntityManager.GetAccountItem(folder.InnerItem);
            int videoCount = VideoSearchManager.GetVideoCount(accountItem);
            this.ltlTotalVideos.Text = videoCount.ToString();
            
            if (filesForFail == 0)
            {
                this.ltlUpdateMessage.Text = string.Format("{0} new videos were successfully added to Brightcove.", files.Count);
            }
            else
            {
                this.ltlError.Text = string.Format("Unable to add {0} of {1} video. The Sitecore log file contains additional information.", filesForFail, files.Count);
            }
        }
        
        /// <summary>
        /// Reads the whole upload into memory and leaves the stream at the position where it was
        /// found. A null stream or Stream.Null yields an empty array.
        /// </summary>
        protected byte[] GetFileBytes(UploadedFile file)
        {
            Stream fileStream = file.InputStream;

            if (fileStream == null || fileStream == Stream.Null)
            {
                return new byte[0];
            }

            long length = fileStream.Length;
            BinaryReader reader = new BinaryReader(fileStream);
            byte[] result = null;

            // The length is checked against int.MaxValue before the cast below, because ReadBytes
            // takes an int count. Seeking back to the start requires a seekable stream.
            if (length > int.MaxValue)
            {
                throw new Exception("The Uploaded File Stream is Too Long");
            }
            else if (!fileStream.CanSeek)
            {
                throw new Exception("The Uploaded File Stream is Not Seekable");
            }

            int originalPosition = (int)fileStream.Position; 
            int totalBytes = (int)length;
            
            try
            {
                // The finally block restores the original position even when reading throws.
                fileStream.Seek(0, SeekOrigin.Begin);
                result = reader.ReadBytes(totalBytes);
            }
            finally
            {
                fileStream.Seek(originalPosition, SeekOrigin.Begin);
            }

            // ReadBytes returns fewer bytes when the stream ends early, so a short result throws
            // instead of uploading a truncated file.
            if (result.Length != totalBytes)
            {
                throw new Exception("The Uploaded File Stream Length Has Not Been Rreached");
            }

            return result;
        }

        #endregion
    }
}
