/*
 * Handles a request that reports a Brightcove video starting. It reads the "video" query-string
 * value and passes it, together with the VideoStarted event type and the fixed key and text
 * "Started", to VideoAnalyticsManager.TriggerEvent. The started, paused and finished handlers
 * differ only in the event type, key and text they send.
 */
using System;
using System.Web.UI;
using Sitecore.Video.Brightcove.Analytics;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.Analytics
{
    // Sitecore.Video.Brightcove.Website.Analytics.BrightcoveVideoStartedEvent
    public class BrightcoveVideoStartedEvent : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // The video value goes through unchanged, so a request without the "video" parameter
            // sends null as Data.
            var eventData = new VideoPageEventData
            {
                VideoEvent = VideoEvent.VideoStarted,
                Data = this.Request.QueryString["video"],
                Key = "Started",
                Text = "Brightcove Video Started",
                Integer = 0
            };
            VideoAnalyticsManager.TriggerEvent(eventData);

            return;
        }

        #endregion Methods
    }
}
