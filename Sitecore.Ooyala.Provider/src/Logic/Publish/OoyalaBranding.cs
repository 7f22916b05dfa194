/*
 * Player branding flags and accent colour, which PlayersManager.Modify copies one-to-one into the
 * ooyala_branding JSON object. Every property is sent on each modify, so an unset bool goes out as
 * false and an unset AccentColor as null.
 */
namespace Sitecore.Ooyala.Provider.Logic.Publish
{
  public class OoyalaBranding
  {
    public bool ShowInfoScreenHomepageLink { get; set; }
    public bool ShowShareButton { get; set; }
    public bool TwitterSharing { get; set; }
    public bool ShowAdCountdown { get; set; }
    public bool ShowInfoScreenTitle { get; set; }
    public bool ShowInfoButton { get; set; }
    public bool UrlSharing { get; set; }
    public bool FacebookSharing { get; set; }
    public bool EmailSharing { get; set; }
    public bool ShowInfoScreenDescription { get; set; }
    public bool ShowBitrateButton { get; set; }
    public bool DiggSharing { get; set; }
    public bool ShowEmbedButton { get; set; }
    public bool ShowChannelButton { get; set; }
    public bool ShowEndScreenReplayButton { get; set; }
    public string AccentColor { get; set; }
    public bool EnableErrorScreen { get; set; }
    public bool ShowVolumeButton { get; set; }
  }
}
