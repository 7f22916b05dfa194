namespace Sitecore.Video.Brightcove.Communication.Outbound.Output
{
  using Newtonsoft.Json;

  /// <summary>
  /// Response with a typed result, such as a nullable long video id from create_video.
  /// </summary>
  public class RpcPostResponse<T>
  {
    /// <summary>
    /// Gets or sets the result of the call
    /// </summary>
    [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
    public T Result { get; set; }

    /// <summary>
    /// Gets or sets the RPC Error
    /// </summary>
    [JsonProperty(PropertyName = "error", NullValueHandling = NullValueHandling.Ignore)]
    public RpcError Error { get; set; }

    /// <summary>
    /// Gets or sets call ID (always returns 0) - currently not used
    /// </summary>
    [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
    public long? Id { get; set; }

    /// <summary>
    /// A non-null Error by default lets callers test Error.Message directly; Result stays at the
    /// default for T when the key is absent.
    /// </summary>
    public RpcPostResponse()
    {
      this.Id = 0;
      this.Error = new RpcError(); 
    }
  }
}
