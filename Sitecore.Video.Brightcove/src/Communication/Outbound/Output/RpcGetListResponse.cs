/*
 * Outer RPC reply carrying an id and an error.
 */
using Newtonsoft.Json;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Output
{
  public class RpcGetListResponse
  {
    [JsonProperty(PropertyName = "error", NullValueHandling = NullValueHandling.Ignore)]
    public RpcError Error { get; set; }

    [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
    public long? Id { get; set; }

    public RpcGetListResponse()
    {
      Id = 0;
      // Pre-filled so Error is never null after construction, even when the reply has no "error"
      // key; its Code is then 0.
      Error = new RpcError();
    }
  }
}
