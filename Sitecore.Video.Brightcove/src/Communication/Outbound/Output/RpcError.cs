/*
 * Error part of an RPC reply.
 */
using Newtonsoft.Json;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Output
{
  public class RpcError
  {
    [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; }

    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string Message { get; set; }

    [JsonProperty(PropertyName = "code", NullValueHandling = NullValueHandling.Ignore)]
    public int? Code { get; set; }

    public RpcError()
    {
      // Starting at 0 means an error object that is built, or deserialized without a "code" key,
      // reports 0 rather than null.
      Code = 0;
    }
  }
}
