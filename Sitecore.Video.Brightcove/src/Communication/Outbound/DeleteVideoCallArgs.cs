/*
 * Carries the delete-video parameters and the VideoItem as the single argument to the provider's
 * DeleteVideo; both start null.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class DeleteVideoCallArgs : OutboundCallArgsBase
  {
    public DeleteVideoParameters Parameters { get; set; }
    public VideoItem VideoItem { get; set; }

    public DeleteVideoCallArgs()
      : base()
    {
    }
  }
}
