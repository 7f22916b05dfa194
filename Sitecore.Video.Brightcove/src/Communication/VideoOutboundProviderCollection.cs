/*
 * Provider collection that accepts only VideoOutboundProviderBase instances and hands them back
 * typed when looked up by name.
 */
using System.Configuration.Provider;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Communication
{
    public class VideoOutboundProviderCollection : ProviderCollection
    {
        public virtual void Add(VideoOutboundProviderBase provider)
        {
            Assert.ArgumentNotNull(provider, "provider");
            base.Add(provider);
        }

        /// <summary>
        /// Routes the base-typed Add through the typed overload; a provider of any other type fails
        /// the assertion, which reports the actual type name.
        /// </summary>
        public override void Add(ProviderBase provider)
        {
            Assert.ArgumentNotNull(provider, "provider");
            VideoOutboundProviderBase objVideoApi = provider as VideoOutboundProviderBase;
            Assert.IsNotNull(objVideoApi,
                             "The provider type passed to VideoApiProviderCollection is not assignable to VideoApiProvider. Actual type: {0}",
                             provider.GetType().FullName);
            this.Add(objVideoApi);
        }

        /// <summary>
        /// Hides the base indexer, so the typed result applies only when the collection is accessed
        /// through this type. The result is null when no provider has the name or it is not of the
        /// expected type.
        /// </summary>
        public virtual new VideoOutboundProviderBase this[string name]
        {
            get
            {
                Assert.ArgumentNotNull(name, "name");
                return base[name] as VideoOutboundProviderBase;
            }
        }
    }
}
