/*
 * Argument bag for finding all playlists: the request parameters plus the playlist library item
 * they relate to.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class FindAllPlaylistsCallArgs : OutboundCallArgsBase
  {
    #region Properties
    public FindAllPlaylistsParameters Parameters { get; set; }
    public PlaylistLibraryItem PlaylistLibraryItem { get; set; }
    #endregion
  }
}
