using System;
using System.Configuration.Provider;
using Sitecore;
using Sitecore.Diagnostics;

namespace Sitecore.Video.Brightcove.Player
{
	/// <summary>
	/// Class VideoPlayerProviderCollection.
	/// </summary>
	public class VideoPlayerProviderCollection : ProviderCollection 
	{
		/// <summary>
		/// Adds the specified provider.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <exception cref="System.ArgumentNullException">provider</exception>
		/// <exception cref="System.ArgumentException">Illegal type</exception>
		public virtual void Add(VideoPlayerProviderBase provider)
		{
			// This typed overload rejects null and then stores the provider through the base
			// collection.
			Assert.ArgumentNotNull(provider, "provider");

			base.Add(provider);
		}

		/// <summary>
		/// Adds the specified provider.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <exception cref="System.ArgumentNullException">provider</exception>
		/// <exception cref="System.ArgumentException">Illegal type</exception>
		public override void Add(ProviderBase provider)
		{
			Assert.ArgumentNotNull(provider, "provider");

			// This overload narrows the base type, so providers that are not
			// VideoPlayerProviderBase are rejected by the assertion below.
			var p = provider as VideoPlayerProviderBase;

			Assert.IsNotNull(p, "The provider type passed to VideoPlayerProviderCollection is not assignable to VideoPlayerProvider. Actual type: {0}", provider.GetType().FullName);

			// The cast result is passed on, which binds to the typed overload and its null check.
			this.Add(p);
		}

		/// <summary>
		/// Gets the <see cref="VideoPlayerProviderBase"/> with the specified name.
		/// </summary>
		/// <value>The <see cref="VideoPlayerProviderBase"/>.</value>
		/// <param name="name">The name.</param>
		/// <returns>VideoPlayerProviderBase.</returns>
		public virtual new VideoPlayerProviderBase this[string name]
		{
			get
			{
				Assert.ArgumentNotNull(name, "name");

				// The as cast returns null both for an unknown name and for an entry of another
				// type.
				return base[name] as VideoPlayerProviderBase;
			}
		}
	}
}
