/*
 * Carries the state shared by the update-video pipeline steps. This includes inputs such as the
 * video item, the item changes and the full-field flag, the request parameters the steps build up,
 * and outcome values such as WasError, BrightcoveErrorCode and UpdatedVideoId.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdateVideo
{
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Entities.Items;

  public class UpdateVideoArgs : MediaApiCallWriteArgs
  {
    private Item _Item;

    public UpdateVideoArgs()
    {
    }

    public bool WasError { get; set; }

    public int BrightcoveErrorCode { get; set; }

    public long PublisherId { get; set; }

    public VideoItem VideoItem { get; set; }

    public long UpdatedVideoId { get; set; }

    public ItemChanges ItemChanges { get; set; }

    public UpdateVideoParameters Parameters { get; set; }

    public bool UseAllVideoItemFields { get; set; }

    /// <summary>
    /// Caches the video item's inner item on the first read after VideoItem is set; later changes
    /// to VideoItem do not change the cached value.
    /// </summary>
    public override Item Item
    {
      get
      {
        if (_Item == null)
        {
          if (this.VideoItem != null)
          {
            _Item = this.VideoItem.InnerItem;
          }
        }

        return _Item;
      }
    }
  }
}
