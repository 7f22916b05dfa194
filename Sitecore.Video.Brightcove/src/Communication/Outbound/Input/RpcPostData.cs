/*
 * Pairs an RPC method name with its parameter object to form the JSON body of a post.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  using Newtonsoft.Json;

  public class RpcPostData
  {
    #region Constructors

    #endregion

    #region Public Properties
    
    [JsonProperty(PropertyName = "method")]
    public string Method { get; set; }

    /// <summary>
    /// Typed as the base class, but Json.NET serializes the properties of the runtime subclass.
    /// </summary>
    [JsonProperty(PropertyName = "params")]
    public BaseParametersForPost Parameters { get; set; }
    #endregion
  }
}
