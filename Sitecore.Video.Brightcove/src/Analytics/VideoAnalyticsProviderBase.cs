/*
 * Abstract contract for video analytics providers: one TriggerEvent taking the event data.
 */
using System.Configuration.Provider;

namespace Sitecore.Video.Brightcove.Analytics
{
  public abstract class VideoAnalyticsProviderBase : ProviderBase
  {
    #region Methods
    public abstract void TriggerEvent(VideoPageEventData data);
    #endregion
  }
}
