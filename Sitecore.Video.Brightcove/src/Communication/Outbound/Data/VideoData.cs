/*
 * Describes one video as a JSON object for the write API, mapping each C# property to the JSON key
 * named in its JsonProperty attribute. Every property carries NullValueHandling.Ignore, so a
 * property left null is left out of the serialized object. The value-type fields are nullable so
 * that they too can be left unset instead of being sent as 0 or false. Dates pass through
 * BrightcoveDateConverter, the two enums through StringEnumConverter and the custom fields through
 * DictionaryConverter. CreateVideoParameters carries one instance under the "video" key.
 */
namespace Sitecore.Video.Brightcove.Communication.Outbound.Data
{
  using System;
  using System.Collections.Generic;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Converters;
  using Sitecore.Video.Brightcove.Json;

  public class VideoData
  {
    /// <summary>
    /// Sets nothing, so a new instance has every property null and serializes to an empty object
    /// until properties are assigned.
    /// </summary>
    public VideoData()
    {
    }

    /// <summary>
    /// Video Name 
    /// </summary>
    [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
    public string VideoName { get; set; }

    /// <summary>
    /// Nullable long, so when no id is set the key is absent rather than sent as 0.
    /// </summary>
    [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
    public long? VideoId { get; set; }

    [JsonProperty(PropertyName = "referenceId", NullValueHandling = NullValueHandling.Ignore)]
    public string ReferenceId { get; set; }

    [JsonProperty(PropertyName = "accountId", NullValueHandling = NullValueHandling.Ignore)]
    public long? AccountId { get; set; }

    [JsonProperty(PropertyName = "shortDescription", NullValueHandling = NullValueHandling.Ignore)]
    public string ShortDescription { get; set; }

    [JsonProperty(PropertyName = "longDescription", NullValueHandling = NullValueHandling.Ignore)]
    public string LongDescription { get; set; }

    /// <summary>
    /// The key is written exactly as given, in upper case (FLVURL), unlike the camel-case keys
    /// around it.
    /// </summary>
    [JsonProperty(PropertyName = "FLVURL", NullValueHandling = NullValueHandling.Ignore)]
    public string FlvUrl { get; set; }

    /// <summary>
    /// All three rendition properties use RenditionData: Renditions holds a list, while
    /// FlvFullLength and VideoFullLength hold one object each.
    /// </summary>
    [JsonProperty(PropertyName = "renditions", NullValueHandling = NullValueHandling.Ignore)]
    public List<RenditionData> Renditions { get; set; }

    [JsonProperty(PropertyName = "FLVFullLength", NullValueHandling = NullValueHandling.Ignore)]
    public RenditionData FlvFullLength { get; set; }

    [JsonProperty(PropertyName = "videoFullLength", NullValueHandling = NullValueHandling.Ignore)]
    public RenditionData VideoFullLength { get; set; }

    /// <summary>
    /// BrightcoveDateConverter reads and writes this date in place of Json.NET's default date
    /// handling. The same converter is on all five date properties.
    /// </summary>
    [JsonProperty(PropertyName = "creationDate", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(BrightcoveDateConverter))]
    public DateTime? CreationDate { get; set; }

    [JsonProperty(PropertyName = "publishedDate", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(BrightcoveDateConverter))]
    public DateTime? PublishedDate { get; set; }

    [JsonProperty(PropertyName = "lastModifiedDate", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(BrightcoveDateConverter))]
    public DateTime? LastModifiedDate { get; set; }

    /// <summary>
    /// StringEnumConverter writes the enum member's name as a JSON string instead of its number. A
    /// null value is omitted.
    /// </summary>
    [JsonProperty(PropertyName = "itemState", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ItemStateOptions? ItemState { get; set; }

    [JsonProperty(PropertyName = "startDate", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(BrightcoveDateConverter))]
    public DateTime? StartDate { get; set; }

    [JsonProperty(PropertyName = "endDate", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(BrightcoveDateConverter))]
    public DateTime? EndDate { get; set; }

    [JsonProperty(PropertyName = "linkURL", NullValueHandling = NullValueHandling.Ignore)]
    public string LinkUrl { get; set; }

    [JsonProperty(PropertyName = "linkText", NullValueHandling = NullValueHandling.Ignore)]
    public string LinkText { get; set; }

    [JsonProperty(PropertyName = "tags", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> Tags { get; set; }

    [JsonProperty(PropertyName = "videoStillURL", NullValueHandling = NullValueHandling.Ignore)]
    public string VideoStillUrl { get; set; }

    [JsonProperty(PropertyName = "thumbnailURL", NullValueHandling = NullValueHandling.Ignore)]
    public string ThumbnailUrl { get; set; }

    [JsonProperty(PropertyName = "length", NullValueHandling = NullValueHandling.Ignore)]
    public long? Length { get; set; }

    /// <summary>
    /// DictionaryConverter handles this string-to-string map of custom fields. A null map is left
    /// out.
    /// </summary>
    [JsonProperty(PropertyName = "customFields", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(DictionaryConverter))]
    public Dictionary<string, string> CustomFields { get; set; }

    [JsonProperty(PropertyName = "economics", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public EconomicsOptions? Economics { get; set; }

    /// <summary>
    /// This property also has DefaultValueHandling.Ignore. With no DefaultValue attribute, a
    /// string's default is null, so the key is left out in the same case as under the null rule.
    /// </summary>
    [JsonProperty(PropertyName = "adKeys", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string AdKeys { get; set; }

    /// <summary>
    /// Because the type is bool?, this flag can be left unset and is then omitted rather than sent
    /// as false. GeoFilterExclude works the same way.
    /// </summary>
    [JsonProperty(PropertyName = "geoRestricted", NullValueHandling = NullValueHandling.Ignore)]
    public bool? GeoRestricted { get; set; }

    [JsonProperty(PropertyName = "geoFilteredCountries", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> GeoFilteredCountries { get; set; }

    [JsonProperty(PropertyName = "geoFilterExclude", NullValueHandling = NullValueHandling.Ignore)]
    public bool? GeoFilterExclude { get; set; }

    [JsonProperty(PropertyName = "cuePoints", NullValueHandling = NullValueHandling.Ignore)]
    public List<CuePoint> CuePoints { get; set; }

    [JsonProperty(PropertyName = "playsTotal", NullValueHandling = NullValueHandling.Ignore)]
    public int? PlaysTotal { get; set; }

    [JsonProperty(PropertyName = "playsTrailingWeek", NullValueHandling = NullValueHandling.Ignore)]
    public int? PlaysTrailingWeek { get; set; }
  }
}
