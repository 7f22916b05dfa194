/*
 * Query parameters for fetching one video by id under the find_video_by_id command. On first read,
 * the video field list defaults to the same 18 fields the playlist lookup requests.
 */
using System.Collections.Generic;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class FindVideoParameters : BaseParametersForGet
  {
    #region Fields
    private List<VideoFields> m_VideoFields;
    #endregion

    #region Constructors
    public FindVideoParameters() : base("find_video_by_id")
    {
    }
    #endregion

    #region Properties
    [QueryStringValue(Name = "token")]
    public string ReadToken { get; set; }
    [QueryStringValue(Name = "video_id")]
    public long VideoId { get; set; }
    [QueryStringValue(Name = "video_fields")]
    public List<VideoFields> VideoFields
    {
      get
      {
        // Built once and cached, and the returned list is this instance's own, so additions by
        // callers are sent too. The Communication prefix is needed because VideoFields here means
        // the property.
        return m_VideoFields ?? (m_VideoFields = new List<VideoFields>
        {
          Communication.VideoFields.id,
          Communication.VideoFields.name,
          Communication.VideoFields.shortDescription,
          Communication.VideoFields.longDescription,
          Communication.VideoFields.creationDate,
          Communication.VideoFields.publishedDate,
          Communication.VideoFields.lastModifiedDate,
          Communication.VideoFields.linkURL,
          Communication.VideoFields.linkText,
          Communication.VideoFields.tags,
          Communication.VideoFields.videoStillURL,
          Communication.VideoFields.thumbnailURL,
          Communication.VideoFields.referenceid,
          Communication.VideoFields.length,
          Communication.VideoFields.economics,
          Communication.VideoFields.playsTotal,
          Communication.VideoFields.playsTrailingWeek,
          Communication.VideoFields.itemState
        });
      }
      // A null assignment brings the default back on the next read.
      set { m_VideoFields = value; }
    }
    [QueryStringValue(Name = "custom_fields")]
    public List<string> CustomFields { get; set; }
    [QueryStringValue(Name = "media_delivery")]
    public MediaDeliveryTypeOptions MediaDelivery { get; set; }
    #endregion
  }
}
