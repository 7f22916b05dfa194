/*
 * Carries the state of the create-video pipeline: the upload parameters and file, the target video
 * library, and the results that steps write for later steps, such as the new Brightcove id and the
 * new video item.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateVideo
{
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Entities.Items;

  public class CreateVideoArgs : MediaApiCallWriteArgs
  {
    #region Members

    /// <summary>
    /// Caches the inner item once NewVideoItem is available.
    /// </summary>
    private Item _Item;

    #endregion

    #region Constructors

    public CreateVideoArgs()
    {
      // Default content type for the uploaded file; callers may replace it.
      this.FileContentType = "application/octet-stream";
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Steps set this on failure, and later steps check it to return early.
    /// </summary>
    public bool WasError { get; set; }

    public int BrightcoveErrorCode { get; set; }

    public long NewVideoId { get; set; }

    public long PublisherId { get; set; }

    public VideoItem NewVideoItem { get; set; }

    public CreateVideoParameters Parameters { get; set; }

    public VideoLibraryItem VideoLibraryItem { get; set; }

    public string FileName { get; set; }

    public byte[] FileBytes { get; set; }

    public string FileContentType { get; set; }

    public bool IsMultivideoTask { get; set; }

    public override Item Item
    {
      get
      {
        // Item stays null until a step sets NewVideoItem, then caches its inner item. Later
        // changes to NewVideoItem are not reflected.
        if (_Item == null && this.NewVideoItem != null)
        {
          _Item = this.NewVideoItem.InnerItem;
        }

        return _Item;
      }
    }

    #endregion
  }
}
