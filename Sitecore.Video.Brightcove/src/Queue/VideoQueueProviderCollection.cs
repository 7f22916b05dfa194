/*
 * Holds only video queue providers. A provider of any other type is rejected by an assertion when
 * added, and the name indexer returns entries typed as VideoQueueProviderBase.
 */
using System.Configuration.Provider;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Queue
{
	public class VideoQueueProviderCollection : ProviderCollection
	{
		public virtual void Add(VideoQueueProviderBase provider)
		{
			Assert.ArgumentNotNull(provider, "provider");
			
			base.Add(provider);
		}

		public override void Add(ProviderBase provider)
		{
			Assert.ArgumentNotNull(provider, "provider");
			
			var videoQueueProviderBase = provider as VideoQueueProviderBase;

			// The "as" cast yields null for any other provider type, so this assertion throws, and
			// its message names the actual type.
			Assert.IsNotNull(videoQueueProviderBase, "The provider type passed to VideoQueueProviderCollection is not assignable to VideoQueueProvider. Actual type: {0}", new object[] { provider.GetType().FullName });
			
			this.Add(videoQueueProviderBase);
		}

		public virtual VideoQueueProviderBase this[string name]
		{
			get
			{
				Assert.ArgumentNotNull(name, "name");

				// Returns null when the name is not found.
				return base[name] as VideoQueueProviderBase;
			}
		}
	}
}
