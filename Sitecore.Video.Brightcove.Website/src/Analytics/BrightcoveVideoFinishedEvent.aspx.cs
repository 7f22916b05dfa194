/*
 * Handles a request that reports a Brightcove video finishing. It reads the "video" query-string
 * value and passes it, together with the VideoFinished event type and the fixed key and text
 * "Finished", to VideoAnalyticsManager.TriggerEvent.
 */
using System;
using System.Web.UI;
using Sitecore.Video.Brightcove.Analytics;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website.Analytics
{
    public class BrightcoveVideoFinishedEvent : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // The video value goes through unchanged, so a request without the "video" parameter
            // sends null as Data.
            var eventData = new VideoPageEventData
            {
                VideoEvent = VideoEvent.VideoFinished,
                Data = this.Request.QueryString["video"],
                Key = "Finished",
                Text = "Brightcove Video Finished",
                Integer = 0
            };
            VideoAnalyticsManager.TriggerEvent(eventData);

            return;
        }

        #endregion Methods
    }
}
