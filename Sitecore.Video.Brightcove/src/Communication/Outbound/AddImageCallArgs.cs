/*
 * Argument bag for an image upload call: target video item, parameters, file name, raw bytes and
 * content type. The content type is application/octet-stream unless set.
 */
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public class AddImageCallArgs : OutboundCallArgsBase
  {
    #region Properties
    public AddImageParameters Parameters { get; set; }
    public VideoItem VideoItem { get; set; }
    public string FileName { get; set; }
    public byte[] FileBytes { get; set; }
    public string FileContentType { get; set; }
    #endregion

    #region Constructors
    public AddImageCallArgs()
    {
      FileContentType = "application/octet-stream";
    }
    #endregion
  }
}
