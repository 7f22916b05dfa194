/*
 * Empty common base shared by the outbound call argument types.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  public abstract class OutboundCallArgsBase
  {
  }
}
