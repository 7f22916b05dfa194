/*
 * Uploads an image for a video through Brightcove's write API. GetAccountItemFromVideoItem must
 * run first, because it sets AccountItem and the write token in Parameters, and both are asserted
 * here. The processor posts an "add_image" RPC body, with the file name and bytes, to the
 * account's WriteUrl. On an error it records the message, the code and WasError and aborts the
 * pipeline; on success it stores the new image id in args.NewImageId.
 */
#region Using

using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Communication.Outbound.Output;
using Sitecore.Diagnostics;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Diagnostics;

#endregion

namespace Sitecore.Video.Brightcove.Pipelines.Media.AddImage
{
	/// <summary>
	/// Processor for adding a image for a video in Brightcove.
	/// </summary>
	public class AddImageToBrightcove
	{
		#region Processor

		/// <summary>
		/// Processes the specified args.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <exception cref="System.ArgumentNullException">args</exception>
		public virtual void Process(AddImageArgs args)
		{
			Assert.ArgumentNotNull(args, "args");
			Assert.ArgumentNotNull(args.Parameters, "args.Parameters");
			Assert.ArgumentNotNull(args.VideoItem, "args.VideoItem");
			Assert.ArgumentNotNull(args.RequestHelper, "args.RequestHelper");
			Assert.ArgumentNotNull(args.AccountItem, "args.AccountItem");
			Assert.ArgumentNotNull(args.AccountItem.ApiAccountSettings, "args.AccountItem.ApiAccountSettings");


			//get request data
			var data = GetRpcData(args);

			//get response for request:
			var requestHelper = args.RequestHelper;
			// The response is read as ImageData, so on success Result holds the created image.
			var response = requestHelper.DoPost<ImageData>(
				args.AccountItem.ApiAccountSettings.WriteUrl,
				data,
				args.FileName,
				args.FileBytes);

			//handle response:
			string message;
			// A non-null error message is what marks the call as failed; the Error object itself
			// is read without a null check.
			if (response.Error.Message != null)
			{
				message = string.Format("(Pipeline) - AddVideoToBrightcove - error code: {0}, error name: {1}, error message: {2}", response.Error.Code, response.Error.Name, response.Error.Message);
				Diagnostics.Log.Error(message);
				args.AddMessage(message);
				args.WasError = true;
				// A missing error code is stored as 0.
				args.BrightcoveErrorCode = response.Error.Code.GetValueOrDefault();
				args.AbortPipeline();
				return;
			}

			// A missing image id becomes 0, and that 0 is still logged and stored as NewImageId.
			var newImageId = response.Result.ImageId.GetValueOrDefault();
			message = string.Format("(Pipeline) - AddImageToBrightcove - image {0} was added to video {1} in Brightcove", newImageId, args.VideoItem.BrightcoveId);
			Diagnostics.Log.Info(message);
			args.NewImageId = newImageId;

		}


		/// <summary>
		/// Gets the RPC data.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <returns>RpcPostData.</returns>
		protected virtual RpcPostData GetRpcData(AddImageArgs args)
		{
			// Only the method name and the parameters go into the RPC body; the file travels as a
			// separate part of the post.
			return new RpcPostData
			{
				Method = "add_image",
				Parameters = args.Parameters,
			};
		}


		#endregion
	}
}
