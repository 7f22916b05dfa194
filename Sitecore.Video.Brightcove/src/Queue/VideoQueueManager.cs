/*
 * Exposes the configured video queue provider through static methods, so callers never resolve the
 * provider themselves. ProviderHelper reads the providers from the "videoQueueManager"
 * configuration once, in the static constructor, and every method forwards its call to the
 * Provider property.
 */
using System.Collections.Generic;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Tasks.MediaSync;

namespace Sitecore.Video.Brightcove.Queue
{
	public class VideoQueueManager
	{
		private static readonly ProviderHelper<VideoQueueProviderBase, VideoQueueProviderCollection> Helper;

		static VideoQueueManager()
		{
			VideoQueueManager.Helper = new ProviderHelper<VideoQueueProviderBase, VideoQueueProviderCollection>("videoQueueManager");
		}

		/// <summary>
		/// This is the helper's selected provider, and every static method below forwards its call
		/// to it.
		/// </summary>
		public static VideoQueueProviderBase Provider
		{
			get
			{
				return VideoQueueManager.Helper.Provider;
			}
		}

		/// <summary>
		/// The full set of configured providers, which callers can index by name.
		/// </summary>
		public static VideoQueueProviderCollection Providers
		{
			get
			{
				return VideoQueueManager.Helper.Providers;
			}
		}

		public static List<BrightcoveQueueField> GetQueueFieldList(Item item)
		{
			return Provider.GetQueueFieldList(item);
		}

		public static BrightcoveQueueItem WriteQueueItemForItem(VideoQueueItemParameters parameters)
		{
			return Provider.WriteQueueItemForItem(parameters);
		}

		public static BrightcoveQueueItem WriteQueueItemForSitecore(VideoQueueItemParameters parameters)
		{
			return Provider.WriteQueueItemForSitecore(parameters);
		}

		public static void ProcessQueue(long publisherId, Database database)
		{
			Provider.ProcessQueue(publisherId, database);
		}

		public static BrightcoveQueueItem ReadQueueItem(string queueId)
		{
			return Provider.ReadQueueItem(queueId);
		}

		public static int GetQueueItemCount()
		{
			return Provider.GetQueueItemCount();
		}

		public static IEnumerable<BrightcoveQueueItem> ReadAllQueueItems()
		{
			return Provider.ReadAllQueueItems();
		}

		public static ProcessQueueAgent GetProcessQueueAgent()
		{
			return Provider.GetProcessQueueAgent();
		}
	}
}
