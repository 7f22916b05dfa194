/*
 * Scrubber settings that Modify sends as the scrubber JSON object.
 */
namespace Sitecore.Ooyala.Provider.Logic.Publish
{
  public class PlayerScrubber
  {
    public bool AlwaysShow { get; set; }
    public string ImageUrl { get; set; }
  }
}
