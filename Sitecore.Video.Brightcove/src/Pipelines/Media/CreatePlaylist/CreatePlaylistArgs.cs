/*
 * Holds the state shared by the create-playlist pipeline steps: request parameters, library and
 * new playlist items, the returned playlist id and error details.
 */
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreatePlaylist
{
  public class CreatePlaylistArgs : MediaApiCallWriteArgs
  {
    private Item _Item;

    public bool WasError { get; set; }

    public int BrightcoveErrorCode { get; set; }

    public long NewPlaylistId { get; set; }

    public long PublisherId { get; set; }

    public PlaylistItem NewPlaylistItem { get; set; }

    public PlaylistLibraryItem PlaylistLibraryItem { get; set; }

    public CreatePlaylistParameters Parameters { get; set; }

    /// <summary>
    /// Item is copied from NewPlaylistItem on the first read after that item is set, and is kept
    /// afterwards even if NewPlaylistItem changes; reads made before then return null.
    /// </summary>
    public override Item Item
    {
      get
      {
        if (_Item == null && this.NewPlaylistItem != null)
        {
          this._Item = NewPlaylistItem.InnerItem;
        }

        return _Item;
      }
    }
  }
}
