namespace Sitecore.Video.Brightcove.Pipelines.Media.UpdatePlaylist
{
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Entities.Items;

  /// <summary>
  /// State shared by the update-playlist pipeline steps.
  /// </summary>
  public class UpdatePlaylistArgs : MediaApiCallWriteArgs
  {
    private Item _Item;

    public UpdatePlaylistArgs()
    {
    }

    /// <summary>
    /// Method can set this property to true when it catches exception - that way next WFM action will know that the process failed
    /// </summary>
    public bool WasError { get; set; }

    /// <summary>
    /// Holds the service's error code after a failed call, or 0 when the service gave no code.
    /// </summary>
    public int BrightcoveErrorCode { get; set; }

    public long PublisherId { get; set; }

    public PlaylistItem PlaylistItem { get; set; }

    public long UpdatedPlaylistId { get; set; }

    public bool UseAllPlaylistItemFields { get; set; }

    public ItemChanges ItemChanges { get; set; }

    public UpdatePlaylistParameters Parameters { get; set; }

    /// <summary>
    /// Lazily taken from PlaylistItem and cached; once read, it does not follow a later change of
    /// PlaylistItem.
    /// </summary>
    public override Item Item
    {
      get
      {
        if (this._Item == null && this.PlaylistItem != null)
        {
          this._Item = this.PlaylistItem.InnerItem;
        }
        return this._Item;
      }
    }
  }
}
