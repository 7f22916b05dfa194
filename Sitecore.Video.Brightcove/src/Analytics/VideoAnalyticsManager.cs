/*
 * Gives one static entry point for video analytics. A ProviderHelper keyed by
 * "videoAnalyticsManager" resolves the configured providers, and TriggerEvent hands each event to
 * the default provider.
 */
using Sitecore.Configuration;
namespace Sitecore.Video.Brightcove.Analytics
{
  public class VideoAnalyticsManager
  {
    #region Properties
    private static readonly ProviderHelper<VideoAnalyticsProviderBase, VideoAnalyticsProviderCollection> Helper;

    public static VideoAnalyticsProviderBase Provider
    {
      get
      {
        return Helper.Provider;
      }
    }

    public static VideoAnalyticsProviderCollection Providers
    {
      get
      {
        return Helper.Providers;
      }
    }
    #endregion

    #region Constructors
    static VideoAnalyticsManager()
    {
      // Runs once, before Provider, Providers or TriggerEvent is first used.
      Helper = new ProviderHelper<VideoAnalyticsProviderBase, VideoAnalyticsProviderCollection>("videoAnalyticsManager");
    }
    #endregion

    #region Methods
    public static void TriggerEvent(VideoPageEventData data)
    {
      Provider.TriggerEvent(data);
    }
    #endregion
  }
}
