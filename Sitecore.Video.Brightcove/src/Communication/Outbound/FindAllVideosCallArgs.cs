/*
 * Pairs FindAllVideosParameters with a VideoLibraryItem as the argument to the provider's
 * FindAllVideos; both start null.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class FindAllVideosCallArgs : OutboundCallArgsBase
  {
    public FindAllVideosParameters Parameters { get; set; }

    public VideoLibraryItem VideoLibraryItem { get; set; }

    public FindAllVideosCallArgs()
    {
    }
  }
}
