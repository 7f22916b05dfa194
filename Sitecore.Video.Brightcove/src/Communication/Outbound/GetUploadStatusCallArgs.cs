/*
 * Argument bag for an upload status check, pairing the status request parameters with the video
 * item concerned.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class GetUploadStatusCallArgs : OutboundCallArgsBase
  {
    public GetUploadStatusCallArgs()
    {

    }

    #region Properties
    public VideoItem VideoItem { get; set; }
    public GetUploadStatusParameters Parameters { get; set; }
    #endregion
  }
}
