/*
 * Argument bundle for the provider's UpdateVideo: the parameters, the VideoItem, its ItemChanges
 * and a UseAllVideoItemFields flag, none of which the constructor sets.
 */
using Sitecore.Data.Items;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class UpdateVideoCallArgs : OutboundCallArgsBase
  {
    public bool UseAllVideoItemFields { get; set; }

    public UpdateVideoParameters Parameters { get; set; }

    public VideoItem VideoItem { get; set; }
    public ItemChanges ItemChanges { get; set; }

    public UpdateVideoCallArgs()
      : base()
    {
    }
  }
}
