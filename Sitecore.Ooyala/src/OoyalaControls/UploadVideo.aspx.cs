using System;
using System.Web.UI;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Ooyala.MediaContent.Upload;
using Sitecore.Ooyala.MediaContent.UploadVideo;

namespace Sitecore.Ooyala.OoyalaControls
{
    /// <summary>
    /// The upload form of a new video item (UploadVideo.aspx?accId&amp;videoId&amp;name&amp;maxFileSize):
    /// registers the video's upload status with its account, which OoyalaHttpHandler reads while the
    /// form sends the file (type 1), follows the upload (type 2) and cancels or closes it (types 3-5).
    /// </summary>
    public class UploadVideo : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Guid videoId, accountId;
            if (!Guid.TryParse(Request.QueryString["videoId"], out videoId) || !Guid.TryParse(Request.QueryString["accId"], out accountId))
            {
                return;
            }

            Item accountItem = Database.Master.GetItem(new ID(accountId));
            if (accountItem == null || Database.Master.GetItem(new ID(videoId)) == null)
            {
                return;
            }

            VideoUploadManager.UploadVideoStatuses.CreateUploadVideoStatus(new UploadVideoStatus { Id = videoId, AccountItem = accountItem });
        }
    }
}
