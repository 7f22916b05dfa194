/*
 * Related-video settings that Modify sends as the player's related_videos JSON object.
 */
namespace Sitecore.Ooyala.Provider.Logic.Publish
{
  public class PlayerRelatedVideos
  {
    public string Source { get; set; }
    public string ClickBehavior { get; set; }
    public int Order { get; set; }
    public string Sort { get; set; }
  }
}
