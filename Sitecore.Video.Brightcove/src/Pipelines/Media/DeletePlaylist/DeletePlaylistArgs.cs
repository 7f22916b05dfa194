/*
 * Carries the state shared by the delete-playlist pipeline steps: the playlist item, the delete
 * parameters and the outcome fields.
 */
namespace Sitecore.Video.Brightcove.Pipelines.Media.DeletePlaylist
{
  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Communication.Outbound.Input;
  using Sitecore.Video.Brightcove.Entities.Items;

  public class 
    DeletePlaylistArgs : MediaApiCallWriteArgs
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
    /// Set from Parameters.PlaylistId only after a successful delete; it stays 0 otherwise.
    /// </summary>
    public long DeletedPlaylistId { get; set; }

    public PlaylistItem PlaylistItem { get; set; }

    public DeletePlaylistParameters Parameters { get; set; }

    public override Item Item
    {
      get
      {
        // Item is resolved from PlaylistItem on first use and cached once it is non-null.
        if (_Item == null && this.PlaylistItem != null)
        {
          _Item = this.PlaylistItem.InnerItem;
        }

        return _Item;
      }
    }

    #endregion
  }
}
