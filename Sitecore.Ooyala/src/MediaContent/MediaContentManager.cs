/*
 * Exposes the configured media content provider through static members: the static constructor
 * runs Initialize once, before any member is used, so every wrapper below simply forwards its
 * arguments to Provider and returns its result.
 */
namespace Sitecore.Ooyala.MediaContent
{
	using Configuration;
	using System.Collections.Generic;
	using Sitecore.Data.Items;
	using Sitecore.Ooyala.Provider.Logic.MediaObjects;
	using Sitecore.Ooyala.Provider.Managers;

	/// <summary>
	/// Provides static access to the configured media content provider.
	/// </summary>
	public class MediaContentManager
	{
		private static MediaContentProviderCollection providers;

		static MediaContentManager()
		{
			Initialize();
		}

		/// <summary>
		/// The public setter lets callers swap the provider; the wrappers read it on each call, so
		/// a swap affects every later call.
		/// </summary>
		public static MediaContentProvider Provider { get; set; }

		public static MediaContentProviderCollection Providers
		{
			get { return providers; }
		}

		private static void Initialize()
		{
			// The helper supplies both the collection and the single provider that all wrappers
			// delegate to.
			var providerHelper = new ProviderHelper<MediaContentProvider, MediaContentProviderCollection>("ooyalaProviders/mediaContentManager");

			providers = providerHelper.Providers;
			Provider = providerHelper.Provider;
		}

		public static Dictionary<string, string> ConvertMetadataStringValueToDictionary(string value)
		{
			return Provider.ConvertMetadataStringValueToDictionary(value);
		}

		public static Dictionary<string, List<string>> GetMetadata(Item parentItem)
		{
			return Provider.GetMetadata(parentItem);
		}

		/// <summary>
		/// Arguments pass through unchanged; doUnlock and manager are interpreted only by the
		/// provider.
		/// </summary>
		public static void EditMediaItem(Item item, MediaObject media, bool doUnlock, MediaManager manager)
		{
			Provider.EditMediaItem(item, media, doUnlock, manager);
		}

        public static string Create(Item channel)
        {
            return Provider.Create(channel);
        }

        public static bool Edit(Item item)
        {
            return Provider.Edit(item);
        }

        public static bool Delete(Item item)
        {
            return Provider.Delete(item);
        }

        public static bool DeleteVideoUnderChannel(Item videoItem)
        {
            return Provider.DeleteVideoUnderChannel(videoItem);
        }
	}
}
