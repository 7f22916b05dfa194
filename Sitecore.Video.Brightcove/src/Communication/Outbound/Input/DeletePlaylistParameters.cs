/*
 * Holds the parameters of a delete_playlist call, which Json.NET serializes as the params object
 * of an RPC post.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  using System.ComponentModel;
  using Newtonsoft.Json;
  using Sitecore.Video.Brightcove.Diagnostics;

  /// <summary>
  /// DefaultValueHandling.Ignore leaves out PlaylistId when it is 0, VideoReferenceId when it is
  /// null and Cascade when it is false, so only the values that were set are sent. Under default
  /// serializer settings WriteToken is written even when null.
  /// </summary>
  public class DeletePlaylistParameters : BaseParametersForPost
  {
    public DeletePlaylistParameters()
    {
    }

    // token
    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }

    // playlist_id
    [JsonProperty(PropertyName = "playlist_id", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public long PlaylistId { get; set; }

    // reference_id
    [JsonProperty(PropertyName = "reference_id", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string VideoReferenceId { get; set; }

    // cascade
    [DefaultValue(false)]
    [JsonProperty(PropertyName = "cascade", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool Cascade { get; set; }
  }
}
