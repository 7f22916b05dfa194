/*
 * Wraps a single set of GET parameters and holds nothing else.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class RpcGetData
  {
    public BaseParametersForGet Parameters { get; set; }

    public RpcGetData()
    {
    
    }
  }
}
