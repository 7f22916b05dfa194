/*
 * Handles a request that reports a Brightcove video being paused. It reads the "video"
 * query-string value and passes it, together with the VideoPaused event type and the fixed key and
 * text "Paused", to VideoAnalyticsManager.TriggerEvent.
 */
using System;
using System.Web.UI;
using Sitecore.Video.Brightcove.Analytics;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.Analytics
{
    public class BrightcoveVideoPausedEvent : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // The video value goes through unchanged, so a request without the "video" parameter
            // sends null as Data.
            var eventData = new VideoPageEventData
            {
                VideoEvent = VideoEvent.VideoPaused,
                Data = this.Request.QueryString["video"],
                Key = "Paused",
                Text = "Brightcove Video Paused",
                Integer = 0
            };
            VideoAnalyticsManager.TriggerEvent(eventData);

            return;
        }

        #endregion Methods
    }
}
