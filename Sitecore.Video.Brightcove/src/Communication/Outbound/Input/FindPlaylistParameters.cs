/*
 * Query parameters for fetching one playlist by id, with the command fixed to find_playlist_by_id.
 * Each property carries the query-string key it is sent under. The video and playlist field lists
 * fall back to built-in defaults when not assigned.
 */
using System.Collections.Generic;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class FindPlaylistParameters : BaseParametersForGet
  {
    #region Fields
    /// <summary>
    /// Stays null until a getter fills in a default or a setter assigns a list.
    /// </summary>
    private List<VideoFields> m_VideoFields;
    private List<PlaylistFields> m_PlaylistFields;
    #endregion

    #region Constructors
    public FindPlaylistParameters() : base("find_playlist_by_id")
    {
    }
    #endregion

    #region Properties
    [QueryStringValue(Name = "token")]
    public string ReadToken { get; set; }
    [QueryStringValue(Name = "playlist_id")]
    public long PlaylistId { get; set; }
    [QueryStringValue(Name = "video_fields")]
    public List<VideoFields> VideoFields
    {
      get
      {
        // The enum is reached through Communication because, inside this class, VideoFields names
        // the property. The default of 18 fields is built on first read and cached, so later
        // changes to the returned list stick.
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
      // Assigning null makes the next read rebuild the default list.
      set { m_VideoFields = value; }
    }
    [QueryStringValue(Name = "playlist_fields")]
    public List<PlaylistFields> PlaylistFields
    {
      get
      {
        // Default of 8 playlist fields, built and cached the same way as the video fields.
        return m_PlaylistFields ?? (m_PlaylistFields = new List<PlaylistFields>
                                                       {
                                                         Communication.PlaylistFields.id,
                                                         Communication.PlaylistFields.referenceId,
                                                         Communication.PlaylistFields.accountId,
                                                         Communication.PlaylistFields.name,
                                                         Communication.PlaylistFields.shortDescription,
                                                         Communication.PlaylistFields.playlistType,
                                                         Communication.PlaylistFields.filterTags,
                                                         Communication.PlaylistFields.thumbnailURL
                                                       });
      }
      // Replaces the cached list outright; null restores the default on the next read.
      set { m_PlaylistFields = value; }
    }
    [QueryStringValue(Name = "custom_fields")]
    public List<string> CustomFields { get; set; }
    [QueryStringValue(Name = "media_delivery")]
    public MediaDeliveryTypeOptions MediaDelivery { get; set; }
    #endregion
  }
}
