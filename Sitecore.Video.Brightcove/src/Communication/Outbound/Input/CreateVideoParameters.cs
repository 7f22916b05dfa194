namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  using System.ComponentModel;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Converters;
  using Sitecore.Video.Brightcove.Communication.Outbound.Data;

  /// <summary>
  /// Parameters serialized into the create_video RPC call.
  /// </summary>
  public class CreateVideoParameters : BaseParametersForPost
  {
    /// <summary>
    /// Defaults match the DefaultValue attributes where present, so unchanged values are left out
    /// of the JSON; EncodeTo is the exception and is sent unless set to null.
    /// </summary>
    public CreateVideoParameters()
    {
      this.H264NoProcessing = false;
      this.MaxSize = -1;
      this.FileChecksum = null;
      this.EncodeTo = VideoContainerOptions.FLV;
      this.CreateMultipleRenditions = false;
    }

    /// <summary>
    /// Write Token
    /// </summary>
    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }

    /// <summary>
    /// Video JSON representation
    /// </summary>
    [JsonProperty(PropertyName = "video")]
    public VideoData VideoData { get; set; }

    /// <summary>
    /// Maximum video file size, specified in bytes
    /// </summary>
    [JsonProperty(PropertyName = "maxsize", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [DefaultValue(-1L)]
    public long MaxSize { get; set; }

    /// <summary>
    /// The checksum of the file
    /// </summary>
    [JsonProperty(PropertyName = "file_checksum", NullValueHandling = NullValueHandling.Ignore)]
    public string FileChecksum { get; set; }

    /// <summary>
    /// Specifies to which file format to encode to 
    /// </summary>
    [JsonProperty(PropertyName = "encode_to", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public VideoContainerOptions? EncodeTo { get; set; }

    /// <summary>
    /// Flag to create multiple video file renditions
    /// </summary>
    [JsonProperty(PropertyName = "create_multiple_renditions", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [DefaultValue(false)]
    public bool CreateMultipleRenditions { get; set; }

    /// <summary>
    /// Flag to preserve all source rendition
    /// </summary>
    [JsonProperty(PropertyName = "preserve_source_rendition", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [DefaultValue(false)]
    public bool PreserveSourceRendition { get; set; }

    /// <summary>
    /// Flag to disable all processing of h.264 file. Default is false, processing is enabled.
    /// </summary>
    [JsonProperty(PropertyName = "H264NoProcessing", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [DefaultValue(false)]
    public bool H264NoProcessing { get; set; }
  }
}
