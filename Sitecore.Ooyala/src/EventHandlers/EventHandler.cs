using Sitecore.Data.Items;
using Sitecore.Events;
using Sitecore.Ooyala.MediaContent.Upload;
using System;

namespace Sitecore.Ooyala.EventHandlers
{
  public class EventHandler
  {
    /// <summary>
    /// Handler for item deletion. The first event parameter is expected to be the deleted item; any
    /// other value is ignored.
    /// </summary>
    public void OnItemDeleted(object sender, EventArgs args)
    {
      //Get the deleted item:
      var deletedItem = Event.ExtractParameter(args, 0) as Item;
      if (deletedItem == null)
      {
        return;
      }
      //Remove the upload status of the video when the Video item is deleted:
      if (deletedItem.TemplateID == Templates.Video.TemplateID)
      {
        // Keyed by the item GUID so a stale upload status is not left behind for a deleted video.
        VideoUploadManager.UploadVideoStatuses.RemoveUploadVideoStatus(deletedItem.ID.Guid);
      }
    }
  }
}
