using System;
using System.Configuration.Provider;
using System.Web;
using Sitecore;
using Sitecore.IO;
using Sitecore.Diagnostics;
using Sitecore.Text;
using Sitecore.Web;
using Sitecore.Xml;

namespace Sitecore.Video.Brightcove.Player
{
	/// <summary>
	/// Class VideoPlayerProviderBase.
	/// </summary>
	public abstract class VideoPlayerProviderBase : ProviderBase
	{
		/// <summary>
		/// Gets the rendered player.
		/// </summary>
		/// <param name="options">The options.</param>
		/// <returns>System.String.</returns>
		public abstract string GetRenderedPlayer(VideoPlayerOptions options);

	}
}
