/*
 * Bundles the create-playlist parameters with a PlaylistLibraryItem into the single argument for
 * the provider's CreatePlaylist call; the constructor sets neither.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class CreatePlaylistCallArgs : OutboundCallArgsBase
  {
    public CreatePlaylistParameters Parameters { get; set; }
    public PlaylistLibraryItem PlaylistLibraryItem { get; set; }

    public CreatePlaylistCallArgs()
      : base()
    {
    }
  }
}
