/*
 * Mutable bag of embedded-player settings: colour, size, player and video identifiers, on/off
 * flags such as autostart and UI, and string options like wmode and HTML fallback.
 */
namespace Sitecore.Video.Brightcove.Migration
{
  class VideoHtmlProperties
  {
    public string BackGroundColor { get; set; }
    public string Width { get; set; }
    public string Height { get; set; }
    public string PlayerID { get; set; }
    public string VideoPlayer { get; set; }
    public bool IsVid { get; set; }
    public bool AutoStart { get; set; }
    public bool IsUI { get; set; }
    public bool DynamicStreaming { get; set; }
    public string WMode { get; set; }
    public string TemplateLoadHandler { get; set; }
    public string IncludeAPI { get; set; }
    public string HtmlFallback { get; set; }
  }
}
