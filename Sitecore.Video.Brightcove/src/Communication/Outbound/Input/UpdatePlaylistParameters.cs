/*
 * POST body for a playlist update, serialized with Json.NET. The write token goes under "token",
 * and the playlist data under "playlist" is left out entirely when null.
 */
using Newtonsoft.Json;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class UpdatePlaylistParameters : BaseParametersForPost
  {
    #region Constructors
    public UpdatePlaylistParameters() { }
    #endregion

    #region Properties
    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }
    [JsonProperty(PropertyName = "playlist", NullValueHandling = NullValueHandling.Ignore)]
    public PlaylistData PlaylistData { get; set; }
    #endregion
  }
}
