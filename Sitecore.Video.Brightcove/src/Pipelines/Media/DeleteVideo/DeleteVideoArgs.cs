/*
 * Carries the state shared by the delete-video pipeline steps: the video item, the delete
 * parameters and the outcome fields.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.DeleteVideo
{
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Entities.Items;

  public class 
    DeleteVideoArgs : MediaApiCallWriteArgs
  {
    #region Members

    private Item _Item;

    #endregion

    #region Constructors 

    #endregion

    #region Public Properties

    public bool WasError { get; set; }

    public int BrightcoveErrorCode { get; set; }

    /// <summary>
    /// Set from Parameters.VideoId only after delete_video succeeds; the deactivate path leaves it
    /// at 0.
    /// </summary>
    public long DeletedVideoId { get; set; }

    public VideoItem VideoItem { get; set; }

    public DeleteVideoParameters Parameters { get; set; }

    public override Item Item
    {
      get
      {
        // Item is resolved from VideoItem on first use and cached once it is non-null.
        if (_Item == null && this.VideoItem != null)
        {
          _Item = this.VideoItem.InnerItem;
        }

        return _Item;
      }
    }

    #endregion
  }
}
