/*
 * Carries the write token and playlist definition for a create-playlist call, named "token" and
 * "playlist" when Json.NET serializes it.
 */
using Newtonsoft.Json;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class CreatePlaylistParameters : BaseParametersForPost
  {
    public CreatePlaylistParameters()
    {
    }

    #region Properties

    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }

    [JsonProperty(PropertyName = "playlist")]
    public PlaylistData PlaylistData { get; set; }

    #endregion
  }
}
