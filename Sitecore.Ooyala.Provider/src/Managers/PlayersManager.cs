/*
 * Lists, reads, creates, updates and deletes players through the players endpoint of the video
 * API, and turns the JSON replies into Player objects. Each method builds a fresh RequestManager
 * from this manager's Account, the configured base URL and the players path. It then sets the HTTP
 * verb and any JSON body, and parses the string that GetResponse returns. Account must be assigned
 * before any call, because the request is signed with its key and secret. Listing follows
 * next_page links until none remain, then reverses the combined results.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.Publish;

namespace Sitecore.Ooyala.Provider.Managers
{
    public class PlayersManager
    {
        /// <summary>
        /// Sent as the limit query value on each list request. It is kept as a string because
        /// request parameters are string pairs.
        /// </summary>
        private const string PageSize = "500";

        /// <summary>
        /// Account of these media manager
        /// </summary>
        public Account Account { get; set; }

        /// <summary>
        /// Get list of available players as list of Player objects
        /// </summary>
        /// <returns>List of Player objects</returns>
        public List<Player> GetPlayers()
        {
            var result = new List<Player>();
            JObject responseObject = null;
            // Holds the previous reply's next_page value. It is null on the first pass, so the
            // first request carries no page token.
            string pageNumber = null;

            do
            {
                // Each pass builds a new RequestManager with its own parameter dictionary.
                // Otherwise adding api_key, expires and page_token again would hit keys left over
                // from the previous page, and the old expiry would be reused.
                var request = new RequestManager();
                request.Account = Account;
                request.BaseUrl = Sitecore.Ooyala.Provider.Settings.APIBaseUrl;
                request.Function = Sitecore.Ooyala.Provider.Settings.PlayersPath;
                request.Method = RequestManager.MethodType.GET;
                request.Parameters = new SortedDictionary<string, string>();
                request.Parameters.Add("limit", PageSize);

                if (!string.IsNullOrEmpty(pageNumber))
                {
                    // next_page is read as a URL with a query string. For example,
                    // "/v2/players?limit=500&page_token=abc" splits at '?' into
                    // "limit=500&page_token=abc", giving page_token "abc". The value must contain
                    // a '?', or indexing [1] throws.
                    var queryString = HttpUtility.ParseQueryString(pageNumber.Split('?')[1]);
                    request.Parameters.Add("page_token", queryString["page_token"]);
                }

                var response = request.GetResponse();
                responseObject = JObject.Parse(response);
                // Each reply must hold an items array; its members are appended in reply order
                // before the next page is fetched.
                var jArray = (JArray)responseObject["items"];
                // An absent or empty next_page ends the loop after this page is added.
                pageNumber = (string)responseObject["next_page"];

                foreach (var item in jArray)
                {
                    result.Add(Player.Parse(item));
                }
            }
            while (!string.IsNullOrEmpty(pageNumber));

            // The whole combined list is reversed: pages [A, B] then [C] are returned as C, B, A.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Get player which is selected by its ID
        /// </summary>
        /// <param name="selected">ID of player</param>
        /// <returns>Player object</returns>
        public Player GetSelectedPlayer(string selected)
        {
            // Only api_key and expires are sent as parameters, because GetResponse adds them to
            // the empty dictionary.
            var request = new RequestManager();
            request.Account = Account;
            request.BaseUrl = Sitecore.Ooyala.Provider.Settings.APIBaseUrl;
            // The ID is appended to the path as given, without URL encoding, and the signature
            // hashes this same path.
            request.Function = Sitecore.Ooyala.Provider.Settings.PlayersPath + "/" + selected;
            request.Method = RequestManager.MethodType.GET;
            request.Parameters = new SortedDictionary<string, string>();
            var response = request.GetResponse();
            var responseDataObject = JObject.Parse(response);
            return Player.Parse(responseDataObject);
        }

        /// <summary>
        /// Create new player
        /// </summary>
        /// <param name="name">Player name in string</param>
        /// <returns>Created player</returns>
        public Player CreatePlayer(string name)
        {
            var request = new RequestManager();
            request.Account = Account;
            request.BaseUrl = Sitecore.Ooyala.Provider.Settings.APIBaseUrl;
            request.Function = Sitecore.Ooyala.Provider.Settings.PlayersPath;
            request.Method = RequestManager.MethodType.POST;
            request.Parameters = new SortedDictionary<string, string>();
            // Only the name goes in the POST body. The returned Player is parsed from the
            // service's reply, not built from local values.
            var JsonBody = new JObject();
            JsonBody.Add("name", name);
            // The body must be set before GetResponse, because the signature hashes the body text
            // along with the verb, path and parameters.
            request.Body = JsonBody.ToString();
            var response = request.GetResponse();
            var responseData = JObject.Parse(response);
            return Player.Parse(responseData);
        }

        /// <summary>
        /// Modify/Update the player
        /// </summary>
        /// <param name="selected">ID of the player which will be modified</param>
        /// <param name="modifiedPlayer">Player with new parameters</param>
        /// <returns>Modified player</returns>
        public Player Modify(string selected, Player modifiedPlayer)
        {
            var request = new RequestManager();
            request.Account = Account;
            request.BaseUrl = Sitecore.Ooyala.Provider.Settings.APIBaseUrl;
            request.Function = Sitecore.Ooyala.Provider.Settings.PlayersPath + "/" + selected;
            request.Method = RequestManager.MethodType.PATCH;
            request.Parameters = new SortedDictionary<string, string>();
            // Builds the whole player description, so Branding, RelatedVideos, Scrubber and
            // Watermark must all be non-null. Each nested object is sent in full, so unset bools
            // go out as false and unset strings as null.
            var JsonBody = new JObject();
            JsonBody.Add("name", modifiedPlayer.Name);
            JsonBody.Add("provider_homepage_url", modifiedPlayer.ProviderHomepageUrl);
            JsonBody.Add("default_closed_caption_language", modifiedPlayer.DefaultClosedCaptionLanguage);
            var JsonBranding = new JObject();
            JsonBranding.Add("show_info_screen_homepage_link", modifiedPlayer.Branding.ShowInfoScreenHomepageLink);
            JsonBranding.Add("show_share_button", modifiedPlayer.Branding.ShowShareButton);
            JsonBranding.Add("twitter_sharing", modifiedPlayer.Branding.TwitterSharing);
            JsonBranding.Add("show_ad_countdown", modifiedPlayer.Branding.ShowAdCountdown);
            JsonBranding.Add("show_info_screen_title", modifiedPlayer.Branding.ShowInfoScreenTitle);
            JsonBranding.Add("show_info_button", modifiedPlayer.Branding.ShowInfoButton);
            JsonBranding.Add("url_sharing", modifiedPlayer.Branding.UrlSharing);
            JsonBranding.Add("facebook_sharing", modifiedPlayer.Branding.FacebookSharing);
            JsonBranding.Add("email_sharing", modifiedPlayer.Branding.EmailSharing);
            JsonBranding.Add("show_info_screen_description", modifiedPlayer.Branding.ShowInfoScreenDescription);
            JsonBranding.Add("show_bitrate_button", modifiedPlayer.Branding.ShowBitrateButton);
            JsonBranding.Add("digg_sharing", modifiedPlayer.Branding.DiggSharing);
            JsonBranding.Add("show_embed_button", modifiedPlayer.Branding.ShowEmbedButton);
            JsonBranding.Add("show_channel_button", modifiedPlayer.Branding.ShowChannelButton);
            JsonBranding.Add("show_end_screen_replay_button", modifiedPlayer.Branding.ShowEndScreenReplayButton);
            JsonBranding.Add("accent_color", modifiedPlayer.Branding.AccentColor);
            JsonBranding.Add("enable_error_screen", modifiedPlayer.Branding.EnableErrorScreen);
            JsonBranding.Add("show_volume_button", modifiedPlayer.Branding.ShowVolumeButton);
            JsonBody.Add("ooyala_branding", JsonBranding);
            var JsonRelatedVideos = new JObject();
            // ToString is called on Source and ClickBehavior, so a null there throws instead of
            // being sent as JSON null, as Sort would be.
            JsonRelatedVideos.Add("source", modifiedPlayer.RelatedVideos.Source.ToString());
            JsonRelatedVideos.Add("click_behavior", modifiedPlayer.RelatedVideos.ClickBehavior.ToString());
            JsonRelatedVideos.Add("order", modifiedPlayer.RelatedVideos.Order);
            JsonRelatedVideos.Add("sort", modifiedPlayer.RelatedVideos.Sort);
            JsonBody.Add("related_videos", JsonRelatedVideos);
            var JsonScrubber = new JObject();
            JsonScrubber.Add("always_show", modifiedPlayer.Scrubber.AlwaysShow);
            JsonScrubber.Add("image_url", modifiedPlayer.Scrubber.ImageUrl);
            JsonBody.Add("scrubber", JsonScrubber);
            var JsonWatermark = new JObject();
            JsonWatermark.Add("image_url", modifiedPlayer.Watermark.ImageUrl);
            JsonWatermark.Add("click_url", modifiedPlayer.Watermark.ClickUrl);
            JsonWatermark.Add("alpha", (float)modifiedPlayer.Watermark.Alpha);
            JsonBody.Add("watermark", JsonWatermark);
            var JsonPlayBack = new JObject();
            // buffer_on_pause is nested under a playback object, even though BufferOnPause sits
            // directly on Player.
            JsonPlayBack.Add("buffer_on_pause", modifiedPlayer.BufferOnPause);
            JsonBody.Add("playback", JsonPlayBack);
            // Assigned before GetResponse, because the serialised body is part of the signed text.
            request.Body = JsonBody.ToString();
            var response = request.GetResponse();
            var responseData = JObject.Parse(response);
            // The result is parsed from the PATCH reply, not copied from modifiedPlayer.
            return Player.Parse(responseData);
        }

        /// <summary>
        /// Delete player by its ID
        /// </summary>
        /// <param name="selected">ID of the player which should be deleted</param>
        public void Delete(string selected)
        {
            var request = new RequestManager();
            request.Account = Account;
            request.BaseUrl = Sitecore.Ooyala.Provider.Settings.APIBaseUrl;
            request.Function = Sitecore.Ooyala.Provider.Settings.PlayersPath + "/" + selected;
            request.Method = RequestManager.MethodType.DELETE;
            request.Parameters = new SortedDictionary<string, string>();
            // The reply body is discarded; an error status surfaces as a WebException from
            // GetResponse.
            request.GetResponse();
        }
    }
}
