/*
 * Carries the delete-playlist parameters and the PlaylistItem together as the single argument to
 * the provider's DeletePlaylist; the constructor sets neither.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class DeletePlaylistCallArgs : OutboundCallArgsBase
  {
    public DeletePlaylistParameters Parameters { get; set; }
    public PlaylistItem PlaylistItem { get; set; }

    public DeletePlaylistCallArgs()
      : base()
    {
    }
  }
}
