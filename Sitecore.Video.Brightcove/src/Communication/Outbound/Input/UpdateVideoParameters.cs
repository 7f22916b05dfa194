/*
 * JSON body for a video update POST: the write token under "token", which is always written, plus
 * the video data under "video", which is left out when null.
 */
using Newtonsoft.Json;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class UpdateVideoParameters : BaseParametersForPost
  {
    public UpdateVideoParameters()
    {
      
    }

    #region Required Parameters

    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }

    #endregion

    #region Optional Parameters

    [JsonProperty(PropertyName = "video", NullValueHandling = NullValueHandling.Ignore)]
    public VideoData VideoData { get; set; }

    #endregion

  }
}
