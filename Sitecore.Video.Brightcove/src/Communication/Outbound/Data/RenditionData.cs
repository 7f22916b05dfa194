/*
 * JSON shape of one rendition of a video. Every member is nullable and marked
 * NullValueHandling.Ignore, so only assigned values are written. A rendition with just Url and
 * Size set serializes to {"size":...,"url":...}, in declaration order. Keys missing from incoming
 * JSON leave their members null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Data
{
  public class RenditionData
  {
    public RenditionData()
    {
    }

    [JsonProperty(PropertyName = "audioOnly", NullValueHandling = NullValueHandling.Ignore)]
    public bool? AudioOnly { get; set; }

    /// <summary>
    /// StringEnumConverter makes ControllerType, VideoCodec and VideoContainer travel as enum
    /// member names instead of numbers.
    /// </summary>
    [JsonProperty(PropertyName = "controllerType", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ControllerTypeOptions? ControllerType { get; set; }

    /// <summary>
    /// Using int? rather than int means an unset rate is omitted instead of being sent as 0.
    /// </summary>
    [JsonProperty(PropertyName = "encodingRate", NullValueHandling = NullValueHandling.Ignore)]
    public int? EncodingRate { get; set; }

    [JsonProperty(PropertyName = "frameHeight", NullValueHandling = NullValueHandling.Ignore)]
    public int? FrameHeight { get; set; }

    [JsonProperty(PropertyName = "frameWidth", NullValueHandling = NullValueHandling.Ignore)]
    public int? FrameWidth { get; set; }

    [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
    public long? Id { get; set; }

    /// <summary>
    /// The JSON key is all lower case, unlike the camelCase keys around it, so renaming it to match
    /// would change the wire format.
    /// </summary>
    [JsonProperty(PropertyName = "referenceid", NullValueHandling = NullValueHandling.Ignore)]
    public string Referenceid { get; set; }

    [JsonProperty(PropertyName = "remoteUrl", NullValueHandling = NullValueHandling.Ignore)]
    public string RemoteUrl { get; set; }

    [JsonProperty(PropertyName = "remoteStreamName", NullValueHandling = NullValueHandling.Ignore)]
    public string RemoteStreamName { get; set; }

    [JsonProperty(PropertyName = "size", NullValueHandling = NullValueHandling.Ignore)]
    public long? Size { get; set; }

    [JsonProperty(PropertyName = "uploadTimeStampMillis", NullValueHandling = NullValueHandling.Ignore)]
    public long? UploadTimeStampMillis { get; set; }

    [JsonProperty(PropertyName = "url", NullValueHandling = NullValueHandling.Ignore)]
    public string Url { get; set; }

    [JsonProperty(PropertyName = "videoCodec", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public VideoCodecOptions? VideoCodec { get; set; }

    [JsonProperty(PropertyName = "videoContainer", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public VideoContainerOptions? VideoContainer { get; set; }

    [JsonProperty(PropertyName = "videoDuration", NullValueHandling = NullValueHandling.Ignore)]
    public long? VideoDuration { get; set; }
  }
}
