/*
 * Generic base for typed provider collections. Untyped adds are cast to T and asserted, then
 * stored through the typed Add, and the indexer returns entries as T.
 */
using System.Configuration.Provider;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Common.Providers
{
  public abstract class ProviderCollection<T> : ProviderCollection where T : ProviderBase
  {
    #region Indezers
    public T this[string name]
    {
      get
      {
        // Null when no provider has this name.
        return base[name] as T;
      }
    }
    #endregion

    #region Methods
    public virtual void Add(T provider)
    {
      Assert.ArgumentNotNull(provider, "provider");

      base.Add(provider);
    }

    public override void Add(ProviderBase provider)
    {
      Assert.ArgumentNotNull(provider, "provider");

      var typedProvider = provider as T;
      Assert.IsNotNull(typedProvider, "The provider type is invalid. Actual type: {0}", provider.GetType().FullName);
      Add(typedProvider);
    }
    #endregion
  }
}
