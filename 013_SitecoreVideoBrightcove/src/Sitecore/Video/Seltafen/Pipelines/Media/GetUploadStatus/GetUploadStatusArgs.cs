using Sitecore.Data.Items;
using Sitecore.Video.Seltafen.Communication;
using Sitecore.Video.Seltafen.Communication.Outbound.Input;
using Sitecore.Video.Seltafen.Entities.Items;

namespace Sitecore.Video.Seltafen.Pipelines.Media.GetUploadStatus
{
  public class GetUploadStatusArgs : MediaApiCallWriteArgs
  {
    private Item _Item;

    public bool WasError { get; set; }

    public int SeltafenErrorCode { get; set; }

    public UploadStatusOptions UploadStatus { get; set; }

    public VideoItem VideoItem { get; set; }

    public GetUploadStatusParameters Parameters { get; set; }

    /// <summary>
    /// Item is resolved lazily from VideoItem and cached after the first read that finds it, so
    /// later changes to VideoItem are not picked up.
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
