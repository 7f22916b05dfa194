/*
 * Holds a playlist's ids, name, description, videos and tag-filter settings as request JSON, sent
 * by CreatePlaylistParameters under the "playlist" key. AddPlaylistItemToSitecore copies these
 * values onto the new Sitecore item, storing a null type or account id as the default value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Data
{
  public class PlaylistData
  {
    #region Properties

    /// <summary>
    /// AddPlaylistItemToSitecore names and ids the new item from args.NewPlaylistId, not from this
    /// value.
    /// </summary>
    [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
    public long? PlaylistId { get; set; }

    [JsonProperty(PropertyName = "referenceId", NullValueHandling = NullValueHandling.Ignore)]
    public string ReferenceId { get; set; }

    [JsonProperty(PropertyName = "accountId", NullValueHandling = NullValueHandling.Ignore)]
    public long? AccountId { get; set; }

    [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
    public string PlaylistName { get; set; }

    [JsonProperty(PropertyName = "shortDescription", NullValueHandling = NullValueHandling.Ignore)]
    public string ShortDescription { get; set; }

    /// <summary>
    /// Only null is left out, so an empty list is still sent as an empty JSON array.
    /// </summary>
    [JsonProperty(PropertyName = "videoIds", NullValueHandling = NullValueHandling.Ignore)]
    public List<long> VideoIds { get; set; }

    [JsonProperty(PropertyName = "videos", NullValueHandling = NullValueHandling.Ignore)]
    public List<VideoData> Videos { get; set; }

    /// <summary>
    /// Written as the enum member's name by StringEnumConverter, as is TagInclusionRule below.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [JsonProperty(PropertyName = "playlistType", NullValueHandling = NullValueHandling.Ignore)]
    public PlaylistTypeOptions? PlaylistType { get; set; }

    [JsonProperty(PropertyName = "filterTags", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> FilterTags { get; set; }

    [JsonProperty(PropertyName = "tagInclusionRule", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TagInclusionRuleOptions? TagInclusionRule { get; set; }

    #endregion
  }
}
