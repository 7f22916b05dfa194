namespace Sitecore.Video.Brightcove.Pipelines.RenderPlayer
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Web;
  using Sitecore.Pipelines;
  using Sitecore.Video.Brightcove.Player;

  /// <summary>
  /// The arguments of the brightcoveRenderPlayer pipeline: the options of the player, the script
  /// URLs that the processors add and the markup that they write into Buffer.
  /// </summary>
  public class RenderPlayerArgs : PipelineArgs
  {
    public RenderPlayerArgs(VideoPlayerOptions videoPlayerOptions)
    {
      this.VideoPlayerOptions = videoPlayerOptions;
      this.Buffer = new StringBuilder();
    }

    public VideoPlayerOptions VideoPlayerOptions { get; private set; }

    public StringBuilder Buffer { get; private set; }

    public List<string> JavascriptUrls { get; set; }

    /// <summary>
    /// A script tag for each of the script URLs, then the markup of the buffer.
    /// </summary>
    public string PlayerAsHtml
    {
      get
      {
        var scripts = (this.JavascriptUrls ?? new List<string>()).Select(url => string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", HttpUtility.HtmlAttributeEncode(url)));
        return string.Concat(scripts) + this.Buffer;
      }
    }
  }
}
