/*
 * Watermark image, click target and alpha, sent by Modify as watermark.
 */
namespace Sitecore.Ooyala.Provider.Logic.Publish
{
  public class PlayerWatermark
  {
    public string ImageUrl { get; set; }
    public string ClickUrl { get; set; }
    public float Alpha { get; set; }
  }
}
