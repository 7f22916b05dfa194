/*
 * Argument bag for a single playlist lookup: its request parameters and the related playlist
 * library item.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class FindPlaylistCallArgs : OutboundCallArgsBase
  {
    #region Properties
    public FindPlaylistParameters Parameters { get; set; }
    public PlaylistLibraryItem PlaylistLibraryItem { get; set; }
    #endregion
  }
}
