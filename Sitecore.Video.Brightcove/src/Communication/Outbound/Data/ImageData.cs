/*
 * Carries one image's id, reference id, type, remote URL and display name as request JSON;
 * AddImageParameters sends it under the "image" key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Data
{
  /// <summary>
  /// Every property ignores null, so only the values that are set go into the request JSON.
  /// </summary>
  public class ImageData
  {
    #region Properties

    [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
    public long? ImageId { get; set; }

    [JsonProperty(PropertyName = "referenceId", NullValueHandling = NullValueHandling.Ignore)]
    public string ReferenceId { get; set; }

    /// <summary>
    /// StringEnumConverter writes the type as the enum member's name instead of its number, and a
    /// null type is still left out.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
    public ImageTypeOptions? ImageType { get; set; }

    [JsonProperty(PropertyName = "remoteUrl", NullValueHandling = NullValueHandling.Ignore)]
    public string RemoteUrl { get; set; }

    [JsonProperty(PropertyName = "displayName", NullValueHandling = NullValueHandling.Ignore)]
    public string DisplayName { get; set; }

    #endregion
  }
}
