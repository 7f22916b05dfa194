namespace Sitecore.Video.Brightcove.Communication.Outbound.Output
{
  using Newtonsoft.Json;

  /// <summary>
  /// To parse response without generic Result
  /// </summary>
  public class RpcPostResponse
  {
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
    /// Error is created up front so callers can read Error.Message without a null check when the
    /// response has no "error" key.
    /// </summary>
    public RpcPostResponse()
    {
      this.Id = 0;
      this.Error = new RpcError();
    }
  }
}
