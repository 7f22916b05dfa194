/*
 * Records a video event on the current analytics page. The data is converted to a PageEventData,
 * its name is checked against the definition items, and only a known name gets registered.
 */
using Sitecore.Analytics;
using Sitecore.Analytics.Data;
using Sitecore.Analytics.Data.Items;
using Sitecore.Video.Brightcove.Diagnostics;

namespace Sitecore.Video.Brightcove.Analytics
{
  public class VideoAnalyticsProvider : VideoAnalyticsProviderBase
  {
    #region Methods
    public override void TriggerEvent(VideoPageEventData data)
    {
      // With no active tracker or current page there is nothing to register against, so the event
      // is dropped without a log entry.
      if (!Tracker.IsActive || Tracker.CurrentPage == null)
      {
        return;
      }

      PageEventData pageEventData = data.ToPageEventData();
      // Goals are searched first; page event definitions are used only when no goal has that name.
      PageEventItem eventItem = Tracker.DefinitionItems.Goals[pageEventData.Name] ??
        Tracker.DefinitionItems.PageEvents[pageEventData.Name];
      if (eventItem == null)
      {
        Log.Error(string.Format("(VideoAnalyticsProvider) - Event '{0}' does not exist in the database '{1}'.",
          pageEventData.Name, Tracker.DefinitionDatabase.Name));
        return;
      }

      Tracker.CurrentPage.Register(pageEventData);
    }
    #endregion
  }
}
