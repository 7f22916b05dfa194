/*
 * Provider collection restricted to BrightcoveSettingsProviderBase. The untyped Add asserts the
 * type and forwards to the typed Add, and the indexer hands back typed providers.
 */
using System.Configuration.Provider;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Entities.Settings
{
  public class BrightcoveSettingsProviderCollection : ProviderCollection
  {
    public virtual void Add(BrightcoveSettingsProviderBase provider)
    {
      Assert.ArgumentNotNull(provider, "provider");
      // Calling base.Add rather than Add avoids re-entering the untyped override.
      base.Add(provider);
    }

    public override void Add(ProviderBase provider)
    {
      Assert.ArgumentNotNull(provider, "provider");
      var providerProvider = provider as BrightcoveSettingsProviderBase;
      Assert.IsNotNull(providerProvider, "The provider type passed to BrightcoveSettingsProviderProviderCollection is not assignable to BrightcoveSettingsProviderProvider. Actual type: {0}", provider.GetType().FullName);
      this.Add(providerProvider);
    }

    public virtual new BrightcoveSettingsProviderBase this[string name]
    {
      get
      {
        Assert.ArgumentNotNull(name, "name");
        // Yields null when no provider has this name.
        return base[name] as BrightcoveSettingsProviderBase;
      }
    }
  }
}
