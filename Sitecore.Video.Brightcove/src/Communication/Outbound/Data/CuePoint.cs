/*
 * JSON shape of a cue point. Every property is nullable or a reference and is marked
 * NullValueHandling.Ignore, so unset values are dropped and a new CuePoint serializes to {}.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Data
{
  public class CuePoint
  {
    public CuePoint()
    {
    }

    [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; }

    [JsonProperty(PropertyName = "videoId", NullValueHandling = NullValueHandling.Ignore)]
    public string VideoId { get; set; }

    [JsonProperty(PropertyName = "time", NullValueHandling = NullValueHandling.Ignore)]
    public long? Time { get; set; }

    [JsonProperty(PropertyName = "forceStop", NullValueHandling = NullValueHandling.Ignore)]
    public bool? ForceStop { get; set; }

    /// <summary>
    /// StringEnumConverter writes the enum member name under "type", not its number.
    /// </summary>
    [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public CuePointTypeOptions? CuePointType { get; set; }

    [JsonProperty(PropertyName = "metadata", NullValueHandling = NullValueHandling.Ignore)]
    public string Metadata { get; set; }
  }
}
