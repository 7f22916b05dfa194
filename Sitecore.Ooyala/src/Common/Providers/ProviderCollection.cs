using System.Configuration.Provider;
using Sitecore.Diagnostics;

namespace Sitecore.Ooyala.Common.Providers
{
    /// <summary>
    /// Provider collection of one provider type, read from an "ooyalaProviders" section.
    /// </summary>
    public abstract class ProviderCollection<T> : ProviderCollection where T : ProviderBase
    {
        public new T this[string name]
        {
            get { return base[name] as T; }
        }

        /// <summary>
        /// Takes only providers of type T.
        /// </summary>
        public override void Add(ProviderBase provider)
        {
            Assert.ArgumentNotNull(provider, "provider");
            Assert.IsTrue(provider is T, "The provider type is invalid: " + provider.GetType().FullName);
            base.Add(provider);
        }
    }
}
