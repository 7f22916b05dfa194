/*
 * Query-string parameters for a playlist listing GET; QueryStringSerializer writes each attributed
 * non-null property as key=value.
 */
using System.Collections.Generic;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public class FindAllPlaylistsParameters : BaseParametersForGet
  {
    /// <summary>
    /// Passes "find_all_playlists" to BaseParametersForGet; no property gets a default here.
    /// </summary>
    public FindAllPlaylistsParameters()
      : base("find_all_playlists")
    {
      
    }

    #region Required Parameters

    [QueryStringValue(Name = "token")]
    public string ReadToken { get; set; }

    #endregion

    #region Optional Parameters

    /// <summary>
    /// Value-type options are never null, so the serializer always writes them: an untouched
    /// instance still sends page_size=0, page_number=0, get_item_count=False and the default enum
    /// names.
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

    /// <summary>
    /// The lists start null and are then omitted; once set, their items are joined with commas.
    /// </summary>
    [QueryStringValue(Name = "video_fields")]
    public List<VideoFields> VideoFields { get; set; }

    [QueryStringValue(Name = "playlist_fields")]
    public List<PlaylistFields> PlaylistFields { get; set; }

    [QueryStringValue(Name = "custom_fields")]
    public List<string> CustomFields { get; set; }

    [QueryStringValue(Name = "media_delivery")]
    public MediaDeliveryTypeOptions MediaDelivery { get; set; }

    #endregion

  }
}
