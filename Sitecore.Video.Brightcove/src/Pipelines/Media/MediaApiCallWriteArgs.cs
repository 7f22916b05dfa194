#region Using

using Sitecore.Data.Items;
using Sitecore.Pipelines;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Media
{
	/// <summary>
	/// Base class for write calls.
	/// </summary>
	public abstract class MediaApiCallWriteArgs : MediaApiCallArgs
	{
		#region Properties

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <value>The item.</value>
		public abstract Item Item { get; }
		#endregion
	}
}
