/*
 * Holds one video player's settings, filled either from a content item by the Item constructor or
 * from a service JSON object by Parse. Both paths fill the same nested branding, scrubber and
 * watermark objects, and ComparePlayers reads these field by field behind == and !=. The two
 * sources differ: only Parse sets CreatedAt and real RelatedVideos values, while the item path
 * leaves CreatedAt at its default and RelatedVideos at a fresh empty instance.
 */
using System;

using Newtonsoft.Json.Linq;

using Sitecore.Data.Items;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Provider.Logic.Publish
{
    /// <summary>
    /// == and != compare settings through ComparePlayers, not references.
    /// </summary>
    public class Player
    {
        #region Properties
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Only Parse sets this. A player built from an item keeps DateTime.MinValue, and equality
        /// never looks at it.
        /// </summary>
        public DateTime CreatedAt { get; set; }
        public bool IsDefault { get; set; }
        public string ProviderHomepageUrl { get; set; }
        public string DefaultClosedCaptionLanguage { get; set; }
        public OoyalaBranding Branding { get; set; }
        public RelatedVideos RelatedVideos { get; set; }
        public ScrubberBranding Scrubber { get; set; }
        public WatermarkBranding Watermark { get; set; }
        public bool BufferOnPause { get; set; }
        #endregion

        /// <summary>
        /// Leaves every reference property null, so a player built this way and compared with ==
        /// throws on Branding. Parse starts from it and then sets every section.
        /// </summary>
        public Player()
        {
        }

        /// <summary>
        /// Reads the player from its item (Templates.Player fields; a set check box holds "1").
        /// Empty homepage, image and click URLs become null, as the service sends them.
        /// </summary>
        public Player(Item item)
        {
            // A null item throws at this first read, before any property is set.
            ID = item[Templates.Player.ID];
            Name = item[Templates.Player.Name];
            // Only the exact text "1" gives true. An empty or any other value gives false, and so
            // does every other check box read below.
            IsDefault = item[Templates.Player.IsDefault] == "1";
            ProviderHomepageUrl = string.IsNullOrEmpty(item[Templates.Player.ProviderHomepageUrl]) ? null : item[Templates.Player.ProviderHomepageUrl];
            // Copied as read, so an empty field stays an empty string. A JSON null from Parse
            // therefore compares unequal to it, although both mean no language.
            DefaultClosedCaptionLanguage = item[Templates.Player.Language];
            // AccentColor inside this block is copied raw, with no empty-to-null step, unlike the
            // URL fields.
            Branding = new OoyalaBranding
            {
                ShowInfoScreenHomepageLink = item[Templates.Player.ShowInfoScreenHomepageLink] == "1",
                ShowShareButton = item[Templates.Player.ShowShareButton] == "1",
                TwitterSharing = item[Templates.Player.TwitterSharing] == "1",
                ShowAdCountdown = item[Templates.Player.ShowAdCountdown] == "1",
                ShowInfoScreenTitle = item[Templates.Player.ShowInfoScreenTitle] == "1",
                ShowInfoButton = item[Templates.Player.ShowInfoButton] == "1",
                UrlSharing = item[Templates.Player.UrlSharing] == "1",
                FacebookSharing = item[Templates.Player.FacebookSharing] == "1",
                EmailSharing = item[Templates.Player.EmailSharing] == "1",
                ShowInfoScreenDescription = item[Templates.Player.ShowInfoScreenDescription] == "1",
                ShowBitrateButton = item[Templates.Player.ShowBitrateButton] == "1",
                DiggSharing = item[Templates.Player.DiggSharing] == "1",
                ShowEmbedButton = item[Templates.Player.ShowEmbedButton] == "1",
                ShowChannelButton = item[Templates.Player.ShowChannelButton] == "1",
                ShowEndScreenReplayButton = item[Templates.Player.ShowEndScreenReplayButton] == "1",
                AccentColor = item[Templates.Player.AccentColor],
                EnableErrorScreen = item[Templates.Player.EnableErrorScreen] == "1",
                ShowVolumeButton = item[Templates.Player.ShowVolumeButton] == "1"
            };
            // Left with its default members. Equality ignores RelatedVideos, so this does not make
            // an item player differ from a parsed one.
            RelatedVideos = new RelatedVideos();
            Scrubber = new ScrubberBranding
            {
                AlwaysShow = item[Templates.Player.AlwaysShow] == "1",
                ImageUrl = string.IsNullOrEmpty(item[Templates.Player.ScrubberImageUrl]) ? null : item[Templates.Player.ScrubberImageUrl]
            };
            float alpha;
            // On an empty or non-numeric field TryParse fails and alpha stays 0. Parsing follows
            // the server's current culture, so "0.5" reads as 0.5 only where '.' is the decimal
            // separator.
            float.TryParse(item[Templates.Player.Alpha], out alpha);
            Watermark = new WatermarkBranding
            {
                Alpha = alpha,
                ClickUrl = string.IsNullOrEmpty(item[Templates.Player.ClickUrl]) ? null : item[Templates.Player.ClickUrl],
                ImageUrl = string.IsNullOrEmpty(item[Templates.Player.ImageUrl]) ? null : item[Templates.Player.ImageUrl]
            };
            // Same check-box rule. An unset box gives false, which matches a parsed false.
            BufferOnPause = item[Templates.Player.BufferOnPause] == "1";
        }

        #region operators
        /// <summary>
        /// Equality ignores ID, IsDefault and RelatedVideos. Two players differing only in those
        /// compare equal.
        /// </summary>
        public static bool operator ==(Player pl1, Player pl2)
        {
            // Both operators delegate the null handling and the field comparison to
            // ComparePlayers, so p == null works without touching any property.
            return ComparePlayers(pl1, pl2);
        }

        public static bool operator !=(Player pl1, Player pl2)
        {
            return !ComparePlayers(pl1, pl2);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parse player from JToken
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Player Parse(JToken item)
        {
            // Every section read below must be present, and every bool and the alpha must be
            // non-null. Any missing key makes a cast throw, so nothing partial is returned.
            var player = new Player();

            // A string cast of a missing or null key gives null without throwing, so ID and Name
            // may come back null.
            player.ID = (string)item["id"];
            player.Name = (string)item["name"];
            // A missing created_at passes null to DateTime.Parse, which throws. The text is read
            // with the current culture's rules.
            player.CreatedAt = DateTime.Parse((string)item["created_at"]);

            // A bool cast of a missing or null value throws, unlike the string casts.
            player.IsDefault = (bool)item["is_default"];
            // A JSON null stays null. This matches the item path, which turns an empty homepage
            // field into null.
            player.ProviderHomepageUrl = (string)item["provider_homepage_url"];
            player.DefaultClosedCaptionLanguage = (string)item["default_closed_caption_language"];

            // If this section is missing, the null JObject makes the indexers below throw.
            var objOoyalaBranding = (JObject)item["ooyala_branding"];

            var ooBranding = new OoyalaBranding
            {
                ShowInfoScreenHomepageLink = (bool)objOoyalaBranding["show_info_screen_homepage_link"],
                ShowShareButton = (bool)objOoyalaBranding["show_share_button"],
                TwitterSharing = (bool)objOoyalaBranding["twitter_sharing"],
                ShowAdCountdown = (bool)objOoyalaBranding["show_ad_countdown"],
                ShowInfoScreenTitle = (bool)objOoyalaBranding["show_info_screen_title"],
                ShowInfoButton = (bool)objOoyalaBranding["show_info_button"],
                UrlSharing = (bool)objOoyalaBranding["url_sharing"],
                FacebookSharing = (bool)objOoyalaBranding["facebook_sharing"],
                EmailSharing = (bool)objOoyalaBranding["email_sharing"],
                ShowInfoScreenDescription = (bool)objOoyalaBranding["show_info_screen_description"],
                ShowBitrateButton = (bool)objOoyalaBranding["show_bitrate_button"],
                DiggSharing = (bool)objOoyalaBranding["digg_sharing"],
                ShowEmbedButton = (bool)objOoyalaBranding["show_embed_button"],
                ShowChannelButton = (bool)objOoyalaBranding["show_channel_button"],
                ShowEndScreenReplayButton = (bool)objOoyalaBranding["show_end_screen_replay_button"],
                AccentColor = (string)objOoyalaBranding["accent_color"],
                EnableErrorScreen = (bool)objOoyalaBranding["enable_error_screen"],
                ShowVolumeButton = (bool)objOoyalaBranding["show_volume_button"],
            };
            player.Branding = ooBranding;

            // A missing section gives null here, and the first indexer on it below then throws.
            var objRelatedVideos = (JObject)item["related_videos"];

            var relVideos = new RelatedVideos();

            RelatedVideos.SelectingType tempSelType;
            // This match is case-sensitive, unlike the preview image type. On failure it leaves
            // the first members, shared_labels and same_player.
            Enum.TryParse((string)objRelatedVideos["source"], out tempSelType);
            relVideos.Source = tempSelType;

            RelatedVideos.OpeningType tempOpenType;
            // Same TryParse pattern. An unknown or missing click_behavior leaves the first
            // OpeningType member.
            Enum.TryParse((string)objRelatedVideos["click_behavior"], out tempOpenType);
            relVideos.ClickBehavior = tempOpenType;

            
            // Order and sort are kept as raw strings, and a missing key gives null rather than an
            // error.
            relVideos.Order = (string)objRelatedVideos["order"];
            relVideos.Sort = (string)objRelatedVideos["sort"];

            // "labels" must be an array. An empty array gives an empty Labels.
            var tempLabels = (JArray)objRelatedVideos["labels"];
            // Sized from the JSON array, so two labels give a two-element array. A missing
            // "labels" key makes the cast null, and Count then throws.
            string[] labels = new string[tempLabels.Count];

            for (int i = 0; i < tempLabels.Count; i++)
            {
                labels[i] = (string) tempLabels[i];
            }

            relVideos.Labels = labels;

            player.RelatedVideos = relVideos;

            // Unlike the item path, an empty image_url string is kept as "" here, not turned into
            // null. Against an item with that field empty, the two players then compare unequal.
            var objScrubber = (JObject)item["scrubber"];

            var scrubber = new ScrubberBranding
            {
                AlwaysShow = (bool)objScrubber["always_show"],
                ImageUrl = (string)objScrubber["image_url"]
            };

            player.Scrubber = scrubber;

            var objWatermark = (JObject)item["watermark"];

            // The URLs may be null. A missing or null alpha makes the float cast throw, and a
            // value such as 0.5 is taken exactly.
            var watermark = new WatermarkBranding
            {
                ImageUrl = (string)objWatermark["image_url"],
                ClickUrl = (string)objWatermark["click_url"],
                Alpha = (float)objWatermark["alpha"]
            };

            player.Watermark = watermark;

            // buffer_on_pause sits inside the "playback" object, not at the top level.
            player.BufferOnPause = (bool)((JObject)item["playback"])["buffer_on_pause"];

            // Reaching here means every cast succeeded, so Branding, RelatedVideos, Scrubber and
            // Watermark are all non-null.
            return player;
        }
        #endregion
        
        /// <summary>
        /// Two nulls are equal, and one null is unequal.
        /// </summary>
        private static bool ComparePlayers(Player pl1, Player pl2)
        {
            // ReferenceEquals is needed here because == on Player would call ComparePlayers again
            // and recurse without end.
            if (ReferenceEquals(pl1, null) && ReferenceEquals(pl2, null)) return true;

            // Exactly one side is null at this point, so they cannot match.
            if (ReferenceEquals(pl1, null) || ReferenceEquals(pl2, null)) return false;

            // The non-short-circuit & evaluates every term. A null Branding, Scrubber or Watermark
            // on either side therefore throws rather than giving false. Parse always sets all
            // three. Alpha is an exact float comparison, so 0.5 and 0.50001 differ.
            return pl1.Name == pl2.Name
                   & pl1.ProviderHomepageUrl == pl2.ProviderHomepageUrl
                   & pl1.DefaultClosedCaptionLanguage == pl2.DefaultClosedCaptionLanguage
                   & pl1.Branding.ShowInfoScreenHomepageLink == pl2.Branding.ShowInfoScreenHomepageLink 
                   & pl1.Branding.ShowShareButton == pl2.Branding.ShowShareButton 
                   & pl1.Branding.TwitterSharing == pl2.Branding.TwitterSharing 
                   & pl1.Branding.ShowAdCountdown == pl2.Branding.ShowAdCountdown 
                   & pl1.Branding.ShowInfoScreenTitle == pl2.Branding.ShowInfoScreenTitle 
                   & pl1.Branding.ShowInfoButton == pl2.Branding.ShowInfoButton 
                   & pl1.Branding.UrlSharing == pl2.Branding.UrlSharing 
                   & pl1.Branding.FacebookSharing == pl2.Branding.FacebookSharing 
                   & pl1.Branding.EmailSharing == pl2.Branding.EmailSharing 
                   & pl1.Branding.ShowInfoScreenDescription == pl2.Branding.ShowInfoScreenDescription 
                   & pl1.Branding.ShowBitrateButton == pl2.Branding.ShowBitrateButton 
                   & pl1.Branding.DiggSharing == pl2.Branding.DiggSharing 
                   & pl1.Branding.ShowEmbedButton == pl2.Branding.ShowEmbedButton 
                   & pl1.Branding.ShowChannelButton == pl2.Branding.ShowChannelButton 
                   & pl1.Branding.ShowEndScreenReplayButton == pl2.Branding.ShowEndScreenReplayButton 
                   & pl1.Branding.AccentColor == pl2.Branding.AccentColor 
                   & pl1.Branding.EnableErrorScreen == pl2.Branding.EnableErrorScreen 
                   & pl1.Branding.ShowVolumeButton == pl2.Branding.ShowVolumeButton 
                   & pl1.Scrubber.AlwaysShow == pl2.Scrubber.AlwaysShow 
                   & pl1.Scrubber.ImageUrl == pl2.Scrubber.ImageUrl 
                   & pl1.Watermark.ImageUrl == pl2.Watermark.ImageUrl 
                   & pl1.Watermark.ClickUrl == pl2.Watermark.ClickUrl 
                   & pl1.Watermark.Alpha == pl2.Watermark.Alpha
                   & pl1.BufferOnPause == pl2.BufferOnPause
                ;
        }
    }   
}
