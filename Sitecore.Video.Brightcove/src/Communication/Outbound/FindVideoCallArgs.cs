/*
 * Argument bag for a single video lookup: its request parameters and the related video library
 * item.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class FindVideoCallArgs : OutboundCallArgsBase
  {
    #region Properties
    public FindVideoParameters Parameters { get; set; }
    public VideoLibraryItem VideoLibraryItem { get; set; }
    #endregion
  }
}
