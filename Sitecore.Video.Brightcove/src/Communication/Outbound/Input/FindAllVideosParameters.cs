/*
 * Query-string parameters for a video listing GET, read by QueryStringSerializer through
 * QueryStringValue attributes. Unlike the playlist variant, it supplies a default list of 18 video
 * fields whenever none is set.
 */
using System.Collections.Generic;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class FindAllVideosParameters : BaseParametersForGet
  {
    #region Constructors

    public FindAllVideosParameters()
      : base("find_all_videos")
    {
      
    }

    #endregion

    #region Required Parameters

    /// <summary>
    /// If left null, the token is omitted from the query string.
    /// </summary>
    [QueryStringValue(Name = "token")]
    public string ReadToken { get; set; }

    #endregion

    #region Optional Parameters

    /// <summary>
    /// Because they are value types, these options are always serialized, e.g. page_size=0 and
    /// get_item_count=False on a fresh instance.
    /// </summary>
    [QueryStringValue(Name = "page_size")]
    public int PageSize { get; set; }

    [QueryStringValue(Name = "page_number")]
    public int PageNumber { get; set; }

    [QueryStringValue(Name = "sort_by")]
    public SortByOptions SortBy { get; set; }

    [QueryStringValue(Name = "sort_order")]
    public SortOrderOptions SortOrder { get; set; }

    [QueryStringValue(Name = "get_item_count")]
    public bool GetItemCount { get; set; }

    [QueryStringValue(Name = "video_fields")]
    public List<VideoFields> VideoFields 
    {
      get
      {
        // A null list, whether never set or set to null, rebuilds the defaults, so the getter
        // never returns null and video_fields is always sent, URL-encoded as "id%2cname%2c...".
        if (m_VideoFields == null)
        {
          m_VideoFields = new List<VideoFields>()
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
          };
        }
        return m_VideoFields;
      }
      set
      {
        // An empty list is kept as is and serializes to video_fields= with no value.
        m_VideoFields = value;
      }
    }

    private List<VideoFields> m_VideoFields;

    [QueryStringValue(Name = "custom_fields")]
    public List<string> CustomFields { get; set; }

    [QueryStringValue(Name = "media_delivery")]
    public MediaDeliveryTypeOptions MediaDelivery { get; set; }

    #endregion

  }
}
