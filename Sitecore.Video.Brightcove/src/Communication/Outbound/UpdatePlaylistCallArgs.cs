/*
 * Argument bundle for the provider's UpdatePlaylist: the parameters, the PlaylistItem, its
 * ItemChanges and a UseAllPlaylistItemFields flag. How the flag and the changes are used is left
 * to the provider.
 */
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class UpdatePlaylistCallArgs : OutboundCallArgsBase
  {
    public bool UseAllPlaylistItemFields { get; set; }

    public UpdatePlaylistParameters Parameters { get; set; }

    public PlaylistItem PlaylistItem { get; set; }

    public ItemChanges ItemChanges { get; set; }

    public UpdatePlaylistCallArgs()
      : base()
    {
    }
  }
}
