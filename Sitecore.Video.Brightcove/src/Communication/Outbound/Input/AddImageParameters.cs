using System.ComponentModel;
using Newtonsoft.Json;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  /// <summary>
  /// Input parameters for the add_image method.
  /// </summary>
  public class AddImageParameters : BaseParametersForPost
  {
    public AddImageParameters()
    {
      // -1 matches the DefaultValue attribute, so MaxSize is left out of the JSON unless it is set
      // to another value.
      this.MaxSize = -1;
      // A null checksum is left out of the request, which the remoteUrl case needs.
      this.FileChecksum = null;
      // true matches the DefaultValue attribute, so resize is left out of the JSON unless set to false.
      this.Resize = true;
    }

    #region Properties

    [JsonProperty(PropertyName = "token")]
    public string WriteToken { get; set; }

    /// <summary>
    /// (required) An image definition. Use the same JSON binding as found used in `add_image`.
    /// </summary>
    [JsonProperty(PropertyName = "image")]
    public ImageData ImageData { get; set; }

    /// <summary>
    /// (optional, defaults to no max) Maximum size of the image file in bytes. If `image.remoteUrl` is specified then the size of the remote file must be less than this maximum.
    /// </summary>
    [DefaultValue(-1L)]
    [JsonProperty(PropertyName = "maxsize", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public long MaxSize { get; set; }

    /// <summary>
    /// (optional) An MD5 checksum of the image file. If the checksum does not match the checksum calculated by the Media API then the server returns an error. If `image.remoteUrl` is specified then this parameter must not be present.
    /// </summary>
    [JsonProperty(PropertyName = "file_checksum", NullValueHandling = NullValueHandling.Ignore)]
    public string FileChecksum { get; set; }

    /// <summary>
    /// (optional) A numeric video ID. If this parameter is present then a reference to the created image is automatically added to the specified video. If the image is specified as a remote URL then the download of the remote file will be deferred until after the first ingestion results are returned. That ingestion job may complete before the remote image has downloaded. For this reason, some data such as image width and height will be blank if the API is asked for that information before the remote image has downloaded.
    /// </summary>
    [JsonProperty(PropertyName = "video_id", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public long VideoId { get; set; }

    /// <summary>
    /// (optional) A custom ID set by the publisher.
    /// </summary>
    [JsonProperty(PropertyName = "video_reference_id", NullValueHandling = NullValueHandling.Ignore)]
    public string VideoReferenceId { get; set; }

    /// <summary>
    /// DefaultValue(true) with Ignore means true is never sent, only false is; the constructor sets
    /// it to true, so a new instance sends nothing unless it is set to false.
    /// </summary>
    [JsonProperty(PropertyName = "resize", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [DefaultValue(true)]
    public bool Resize { get; set; }

    #endregion
  }
}
