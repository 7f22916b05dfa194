using Sitecore.Configuration;

namespace Sitecore.Video.Brightcove.Player
{
	/// <summary>
	/// Static facade over the player provider named by the "videoPlayerManager" configuration
	/// section.
	/// </summary>
	public class VideoPlayerManager
	{
		private static readonly ProviderHelper<VideoPlayerProviderBase, VideoPlayerProviderCollection> Helper;

		static VideoPlayerManager()
		{
			Helper = new ProviderHelper<VideoPlayerProviderBase, VideoPlayerProviderCollection>("videoPlayerManager");
		}

		public static VideoPlayerProviderBase Provider
		{
			get { return Helper.Provider; }
		}

		public static VideoPlayerProviderCollection Providers
		{
			get { return Helper.Providers; }
		}

		/// <summary>
		/// The markup of the player that the options describe, from the default provider.
		/// </summary>
		public static string GetRenderedPlayer(VideoPlayerOptions options)
		{
			return Provider.GetRenderedPlayer(options);
		}
	}
}
