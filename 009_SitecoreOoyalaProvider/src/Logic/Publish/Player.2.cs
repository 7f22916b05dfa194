using System;
using Newtonsoft.Json.Linq;

namespace Sitecore.Ooyala.Provider.Logic.Publish
{
  /// <summary>
  /// A player configuration as returned by the players endpoint.
  /// </summary>
  public class Player
  {
    public string PlayerId { get; set; }
    public string Name { get; set; }
    public DateTime CreatedAt { get; set; }
    public string ProviderHomepageUrl { get; set; }
    public string DefaultClosedCaptionLanguage { get; set; }
    public PlayerBranding Branding { get; set; }
    public PlayerRelatedVideos RelatedVideos { get; set; }
    public PlayerScrubber Scrubber { get; set; }
    public PlayerWatermark Watermark { get; set; }
    public bool BufferOnPause { get; set; }

    /// <summary>
    /// Every nested object and field read here must be present; a missing one makes the index or
    /// cast throw.
    /// </summary>
    public static Player Parse(JToken item)
    {
      var playerObj = new Player();

      playerObj.PlayerId = (string)item["player_id"];
      playerObj.Name = (string)item["name"];
      playerObj.CreatedAt = DateTime.Parse((string)item["created_at"]);
      playerObj.ProviderHomepageUrl = (string)item["provider_homepage_url"];
      playerObj.DefaultClosedCaptionLanguage = (string)item["default_closed_caption_language"];
      playerObj.Branding = new PlayerBranding();
      playerObj.Branding.ShowInfoScreenHomepageLink = (bool)item["ooyala_branding"]["show_info_screen_homepage_link"];
      playerObj.Branding.ShowShareButton = (bool)item["ooyala_branding"]["show_share_button"];
      playerObj.Branding.TwitterSharing = (bool)item["ooyala_branding"]["twitter_sharing"];
      playerObj.Branding.ShowAdCountdown = (bool)item["ooyala_branding"]["show_ad_countdown"];
      playerObj.Branding.ShowInfoScreenTitle = (bool)item["ooyala_branding"]["show_info_screen_title"];
      playerObj.Branding.ShowInfoButton = (bool)item["ooyala_branding"]["show_info_button"];
      playerObj.Branding.UrlSharing = (bool)item["ooyala_branding"]["url_sharing"];
      playerObj.Branding.FacebookSharing = (bool)item["ooyala_branding"]["facebook_sharing"];
      playerObj.Branding.EmailSharing = (bool)item["ooyala_branding"]["email_sharing"];
      playerObj.Branding.ShowInfoScreenDescription = (bool)item["ooyala_branding"]["show_info_screen_description"];
      playerObj.Branding.ShowBitrateButton = (bool)item["ooyala_branding"]["show_bitrate_button"];
      playerObj.Branding.DiggSharing = (bool)item["ooyala_branding"]["digg_sharing"];
      playerObj.Branding.ShowEmbedButton = (bool)item["ooyala_branding"]["show_embed_button"];
      playerObj.Branding.ShowChannelButton = (bool)item["ooyala_branding"]["show_channel_button"];
      playerObj.Branding.ShowEndScreenReplayButton = (bool)item["ooyala_branding"]["show_end_screen_replay_button"];
      playerObj.Branding.AccentColor = (string)item["ooyala_branding"]["accent_color"];
      playerObj.Branding.EnableErrorScreen = (bool)item["ooyala_branding"]["enable_error_screen"];
      playerObj.Branding.ShowVolumeButton = (bool)item["ooyala_branding"]["show_volume_button"];
      playerObj.RelatedVideos = new PlayerRelatedVideos();
      // ToString on a JSON null gives an empty string rather than null.
      playerObj.RelatedVideos.Source = item["related_videos"]["source"].ToString();
      playerObj.RelatedVideos.ClickBehavior = item["related_videos"]["click_behavior"].ToString();
      playerObj.RelatedVideos.Order = (int)item["related_videos"]["order"];
      playerObj.RelatedVideos.Sort = item["related_videos"]["sort"].ToString();
      playerObj.Scrubber = new PlayerScrubber();
      playerObj.Scrubber.AlwaysShow = (bool)item["scrubber"]["always_show"];
      playerObj.Scrubber.ImageUrl = item["scrubber"]["image_url"].ToString();
      playerObj.Watermark = new PlayerWatermark();
      playerObj.Watermark.ImageUrl = item["watermark"]["image_url"].ToString();
      playerObj.Watermark.ClickUrl = item["watermark"]["click_url"].ToString();
      playerObj.Watermark.Alpha = (float)item["watermark"]["alpha"];
      playerObj.BufferOnPause = (bool)item["playback"]["buffer_on_pause"];

      return playerObj;
    }
  }
}
