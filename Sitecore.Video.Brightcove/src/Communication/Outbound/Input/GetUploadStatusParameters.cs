/*
 * JSON body for an upload-status POST. DefaultValueHandling.Ignore drops VideoId when it is 0 and
 * VideoReferenceId when it is null, so with VideoId 42 and no reference id only "token" and
 * "video_id" are written.
 */
using Newtonsoft.Json;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class GetUploadStatusParameters : BaseParametersForPost
  {
    #region Constructors

    public GetUploadStatusParameters()
      : base()
    {
      
    }

    #endregion

    #region Required Parameters

    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }

    [JsonProperty(PropertyName = "video_id", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public long VideoId { get; set; }

    [JsonProperty(PropertyName = "reference_id", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string VideoReferenceId { get; set; }

    #endregion
  }
}
