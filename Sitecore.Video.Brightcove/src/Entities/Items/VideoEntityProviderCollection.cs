/*
 * Holds the configured entity providers, admitting only VideoEntityProviderBase instances and
 * exposing them by name with that type.
 */
using System.Configuration.Provider;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Entities.Items
{
    public class VideoEntityProviderCollection : ProviderCollection
    {
        public virtual void Add(VideoEntityProviderBase provider)
        {
            Assert.ArgumentNotNull(provider, "provider");
            base.Add(provider);
        }

        /// <summary>
        /// Any provider not derived from VideoEntityProviderBase fails the assertion with its full
        /// type name. The cast result has the narrower static type, so the call below binds to the
        /// typed overload instead of recursing.
        /// </summary>
        public override void Add(ProviderBase provider)
        {
            Assert.ArgumentNotNull(provider, "provider");

            var videoEntityProvider = provider as VideoEntityProviderBase;
            Assert.IsNotNull(videoEntityProvider, "The provider type passed to VideoEntityProviderCollection is not assignable to VideoEntityProvider. Actual type: {0}", provider.GetType().FullName);
            Add(videoEntityProvider);
        }

        /// <summary>
        /// Names not in the collection give null.
        /// </summary>
        public virtual new VideoEntityProviderBase this[string name]
        {
            get
            {
                Assert.ArgumentNotNull(name, "name");
                return base[name] as VideoEntityProviderBase;
            }
        }
    }
}
