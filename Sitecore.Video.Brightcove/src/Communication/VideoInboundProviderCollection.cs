namespace Sitecore.Video.Brightcove.Communication
{
    using System.Configuration.Provider;
    using Sitecore.Diagnostics;

    /// <summary>
    /// The brightcove inbound provider collection.
    /// </summary>
    public class VideoInboundProviderCollection : ProviderCollection
    {
        /// <summary>
        /// Adds the specified provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public virtual void Add(VideoInboundProviderBase provider)
        {
            // Every add ends here, so the base collection only ever holds VideoInboundProviderBase
            // instances.
            Assert.ArgumentNotNull(provider, "provider");
            base.Add(provider);
        }

        /// <summary>
        /// Adds the specified provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        public override void Add(ProviderBase provider)
        {
            Assert.ArgumentNotNull(provider, "provider");

            // Configuration adds providers through the ProviderBase overload; this cast rejects
            // any other provider type with an assertion naming the actual type.
            var videoProvider = provider as VideoInboundProviderBase;

            Assert.IsNotNull(
                videoProvider,
                "The provider type passed to VideoInboundProviderCollection is not assignable to VideoInboundProvider. Actual type: {0}",
                provider.GetType().FullName);

            this.Add(videoProvider);
        }

        /// <summary>
        /// Gets the <see cref="Sitecore.Video.Brightcove.Communication.VideoInboundProviderBase"/> with the specified name.
        /// </summary>
        /// <value>The <see cref="Sitecore.Video.Brightcove.Communication.VideoInboundProviderBase"/>.</value>
        /// <param name="name">The name.</param>
        public virtual new VideoInboundProviderBase this[string name]
        {
            get
            {
                Assert.ArgumentNotNull(name, "name");

                // Returns null both for an unknown name and for a provider of another type.
                return base[name] as VideoInboundProviderBase;
            }
        }
    }
}
