/*
 * Carries the upload-status request parameters, the status and error code, and the video item the
 * status belongs to.
 */
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Pipelines.Media.GetUploadStatus
{
  public class GetUploadStatusArgs : MediaApiCallWriteArgs
  {
    private Item _Item;

    public bool WasError { get; set; }

    public int BrightcoveErrorCode { get; set; }

    public UploadStatusOptions UploadStatus { get; set; }

    public VideoItem VideoItem { get; set; }

    public GetUploadStatusParameters Parameters { get; set; }

    /// <summary>
    /// Item is taken from VideoItem.InnerItem on the first read once VideoItem is set; it is then
    /// cached, so later changes to VideoItem are not reflected.
    /// </summary>
    public override Item Item
    {
      get
      {
        if (_Item == null && this.VideoItem != null)
        {
          this._Item = VideoItem.InnerItem;
        }

        return _Item;
      }
    }
  }
}
