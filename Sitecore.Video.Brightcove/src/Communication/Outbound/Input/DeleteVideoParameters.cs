/*
 * Holds the parameters of a delete_video call, which Json.NET serializes as the params object of
 * an RPC post.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  using System.ComponentModel;
  using Newtonsoft.Json;

  /// <summary>
  /// Unlike the playlist parameters, VideoId is always written, even as 0, while VideoReferenceId
  /// is dropped only when it is null. Cascade and DeleteShares are left out when false.
  /// </summary>
  public class DeleteVideoParameters : BaseParametersForPost
  {
    public DeleteVideoParameters()
    {
    }

    // token
    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }

    // video_id
    [JsonProperty(PropertyName = "video_id")]
    public long VideoId { get; set; }

    // reference_id
    [JsonProperty(PropertyName = "reference_id", NullValueHandling = NullValueHandling.Ignore)]
    public string VideoReferenceId { get; set; }

    // cascade 
    [DefaultValue(false)]
    [JsonProperty(PropertyName = "cascade", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool Cascade { get; set; }

    // delete_shares
    [DefaultValue(false)]
    [JsonProperty(PropertyName = "delete_shares", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool DeleteShares { get; set; }
  }
}
