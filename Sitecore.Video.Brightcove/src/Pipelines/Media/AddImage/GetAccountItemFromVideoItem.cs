#region Using

using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Media.AddImage
{
	/// <summary>
	/// Processor for retrieving the account item for the video which will have an image added to in Brightcove.
	/// </summary>
	public class GetAccountItemFromVideoItem
	{
		#region Processor

		/// <summary>
		/// Processes the specified args.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <exception cref="System.ArgumentNullException">args</exception>
		public virtual void Process(AddImageArgs args)
		{
			// Sets the write token and the account item that the upload step needs.
			Assert.ArgumentNotNull(args, "args");
			Assert.ArgumentNotNull(args.VideoItem, "args.VideoItem");

			var item = args.VideoItem.InnerItem;
			var accountItem = VideoEntityManager.GetAccountItem(item);
			if (accountItem == null || accountItem.ApiAccountSettings == null)
			{
				Diagnostics.Log.Error(string.Format("(Pipeline) - GetAccountItemFromVideoItem - Unable to locate account item for item {0}.", item.ID));
				args.AbortPipeline();
				return;
			}

			//set write token for Brightcove post
			var postArgs = args.Parameters;
			// Creates the parameters when the caller left them null, so the token always has an
			// object to go on.
			if (postArgs == null)
			{
				postArgs = new AddImageParameters();
				args.Parameters = postArgs;
			}
			postArgs.WriteToken = accountItem.ApiAccountSettings.WriteToken;

			//set account item for call args
			args.AccountItem = accountItem;
		}

		#endregion
	}
}
