/*
 * Holds only video search providers. The ProviderBase overload checks the type and passes the cast
 * provider to the typed Add, which stores it; a provider of the wrong type fails the assertion.
 * The indexer returns null when no provider has the given name.
 */
namespace Sitecore.Video.Brightcove.Search
{
  using System.Configuration.Provider;

  using Sitecore.Diagnostics;

  public class VideoSearchProviderCollection : ProviderCollection
  {
    public virtual void Add(VideoSearchProviderBase provider)
    {
      Assert.ArgumentNotNull(provider, "provider");

      base.Add(provider);
    }

    public override void Add(ProviderBase provider)
    {
      Assert.ArgumentNotNull(provider, "provider");

      var @base = provider as VideoSearchProviderBase;
      Assert.IsNotNull(@base, "The provider type passed to VideoSearchProviderCollection is not assignable to VideoSearchProvider. Actual type: {0}", provider.GetType().FullName);

      this.Add(@base);
    }

    public virtual new VideoSearchProviderBase this[string name]
    {
      get
      {
        Assert.ArgumentNotNull(name, "name");
        return base[name] as VideoSearchProviderBase;
      }
    }
  }
}
