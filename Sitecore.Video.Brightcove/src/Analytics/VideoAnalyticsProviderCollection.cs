/*
 * Holds video analytics providers and admits only VideoAnalyticsProviderBase instances. The
 * untyped Add override casts and asserts, then defers to the typed Add, which stores into the base
 * collection.
 */
using System.Configuration.Provider;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Analytics
{
  public class VideoAnalyticsProviderCollection : ProviderCollection
  {
    #region Indezers
    public virtual VideoAnalyticsProviderBase this[string name]
    {
      get
      {
        Assert.ArgumentNotNull(name, "name");

        // Yields null when no provider is registered under this name.
        return base[name] as VideoAnalyticsProviderBase;
      }
    }
    #endregion

    #region Methods
    public virtual void Add(VideoAnalyticsProviderBase provider)
    {
      Assert.ArgumentNotNull(provider, "provider");

      base.Add(provider);
    }

    public override void Add(ProviderBase provider)
    {
      Assert.ArgumentNotNull(provider, "provider");

      var typedProvider = provider as VideoAnalyticsProviderBase;
      Assert.IsNotNull(typedProvider,
        "The provider type passed to VideoAnalyticsProviderCollection is not assignable to VideoAnalyticsProvider. Actual type: {0}",
        provider.GetType().FullName);

      // Resolves to the typed overload, so every add passes the same null assertion before
      // storage.
      Add(typedProvider);
    }
    #endregion
  }
}
