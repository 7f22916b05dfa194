/*
 * Runs video uploads to Ooyala for Sitecore items and tracks each one in a status list keyed by
 * item GUID. RunCreateVideoForm asks the client to open the upload dialog. UploadVideo then sends
 * the stream through a MediaManager cached per key and secret pair and writes the result into the
 * item. The manager's events feed the progress, completion and failure handlers, which update the
 * matching status. Cancelling a status calls OnCancelStatus, which undoes the remote upload and
 * the item.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Common;
using Sitecore.Ooyala.Manager;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.MediaContent.UploadVideo;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.MediaContent.Upload
{
	/// <summary>
	/// VideoUpload Provider
	/// </summary>
	public class VideoUploadProvider : ProviderBase
	{
		/// <summary>
		/// Creates new VideoUploadProvider class.
		/// </summary>
		public VideoUploadProvider()
		{
			// Wiring the list's cancel event here routes cancellations raised by the list to
			// OnCancelStatus.
			statusList = new UploadVideoStatusList();
			statusList.OnCancelStatus += OnCancelStatus;
		}

		/// <summary>
		/// The statusList of VideoUpload.
		/// </summary>
		private readonly UploadVideoStatusList statusList;

		/// <summary>
		/// Gets the statusList of VideoUpload.
		/// </summary>
		public UploadVideoStatusList UploadVideoStatuses
		{
			get { return statusList; }
		}

		/// <summary>
		/// The providers
		/// </summary>
		private readonly List<MediaManager> providers = new List<MediaManager>();

		/// <summary>
		/// Runs the create video form.
		/// </summary>
		/// <param name="item">item</param>
		/// <param name="isFrontend">isFrontend</param>
		public virtual bool RunCreateVideoForm(Item item, bool isFrontend)
		{
			// The message carries the account GUID, the item ID and name, the configured maximum
			// file size, and type 1 for the front end or 0 otherwise. Failures are logged and
			// rethrown, so true only means the message was sent.
			try
			{
				Item accountItem = AccountHelper.GetAccountItem(item);

				Context.ClientPage.SendMessage(new object(),
											 String.Format("ooyala:videoUpload(accId={0},videoId={1},name={2},maxFileSize={3},type={4})", accountItem.ID.Guid, item.ID, item.Name, ConfigurationManager.GetMaxFileSize(), (isFrontend) ? 1 : 0));
				return true;
			}
			catch (Exception ex)
			{
				Log.Info("RunCreateVideoForm failed " + ex.Message, this);
				throw;
			}
		}

		/// <summary>
		/// Uploads the video.
		/// </summary>
		/// <param name="properties"></param>
		public virtual Item UploadVideo(VideoProperties properties)
		{
			try
			{
				// Any exception below is logged by the catch and becomes a null result with an
				// empty Embed, so callers must test for null rather than catch.
				MediaManager mediaManager = GetMediaProvider(properties.ApiKey, properties.ApiSecret);
				var videoItem = Database.Master.GetItem(properties.VideoId);
				UploadVideoStatus mediaStatus = UploadVideoStatuses.GetStatus(videoItem.ID.Guid);

				// No status for the item's GUID, or one already cancelled, stops the call before
				// any data is sent.
				if (mediaStatus == null || mediaStatus.IsCanceled)
				{
					properties.Embed = string.Empty;
					return null;
				}

				Log.Info("OoyalaModule *** Upload Video is in proccess : BeginUploadVideo " + videoItem.Name, this);
				// EditMediaItem must store the returned embed code, because the progress,
				// completion and failure handlers find the item by that code.
				Provider.Logic.MediaObjects.Video video = mediaManager.BeginUploadVideo(properties.Name, properties.Description, properties.FileName, properties.Stream);
				Log.Info(string.Format(" Upload Video is in proccess: EditMediaItem (name={0}, embed={1})", videoItem.Name, video.EmbedCode), this);
				MediaContentManager.EditMediaItem(videoItem, video, true, null);

				// A cancel that arrives during the upload is caught here, and both the remote
				// video and the just-edited item are removed.
				if (mediaStatus.IsCanceled)
				{
					mediaManager.CancelUploadVideo(video.EmbedCode);
					MediaContentManager.Delete(videoItem);
					properties.Embed = string.Empty;
					return null;
				}

				// The status keeps the embed code so OnCancelStatus can tell that a remote video
				// exists.
				properties.Embed = mediaStatus.Embed = video.EmbedCode;

				Log.Info(" Upload Video is Complite:  ", this);
				return videoItem;
			}
			catch (Exception ex)
			{
				Log.Error("OoyalaModule *** Upload Video Error:  " + ex.Message, this);
				properties.Embed = string.Empty;
				return null;
			}
		}

		/// <summary>
		/// Raises the cancel status event.
		/// </summary>
		/// <param name="status">The status.</param>
		/// <param name="toDeleteItem"></param>
		protected virtual void OnCancelStatus(UploadVideoStatus status, bool toDeleteItem)
		{
			// The remote video is cancelled and the item deleted only when both the status and the
			// item hold an embed code, and the item's code is the one used. A failure there is
			// logged, and the check below still runs.
			try
			{
				Item videoItem = Database.Master.GetItem(new ID(status.Id));
				if (videoItem == null)
					return;

				if (!String.IsNullOrEmpty(status.Embed))
				{
					string embed = videoItem[Templates.MediaElement.Embed];
					if (!string.IsNullOrEmpty(embed))
					{
						try
						{
							MediaManager mediaProvider = GetMediaProvider(status.AccountItem[Templates.Account.ApiKey], status.AccountItem[Templates.Account.ApiSecret]);
							mediaProvider.CancelUploadVideo(embed);
							MediaContentManager.Delete(videoItem);
						}
						catch (Exception ex)
						{
							Log.Info("Canceling of upload video is failed. An exception is :" + ex.Message, new object());
						}
					}
				}

				// UploadCompleted sets Status to 100, so a finished upload keeps its item. For
				// example, Status 40 with toDeleteItem true deletes the item, while Status 100
				// does not.
				if (toDeleteItem && status.Status < 100)
					videoItem.Delete();
			}
			catch (Exception ex)
			{
				Log.Info("Canceling of upload video is failed. An exception is :" + ex.Message, new object());
			}
		}

		/// <summary>
		/// Uploads the completed.
		/// </summary>
		/// <param name="mediaProvider">The media provider.</param>
		/// <param name="embedCode">The embed code.</param>
		protected virtual void UploadCompleted(MediaManager mediaProvider, string embedCode)
		{
			// Events for an embed code with no item, for an item with an empty Embed, or for an
			// item with no status are ignored. The two handlers below follow the same rule.
			Item item = ItemHelper.GetItemByEmbedCode(mediaProvider.Account, embedCode, Manager.Enums.ContentType.Video);
			if (item == null)
				return;

			string itemEmbedCode = item[Templates.MediaElement.Embed];
			if (string.IsNullOrEmpty(itemEmbedCode))
				return;

			UploadVideoStatus mediaStatus = UploadVideoStatuses.GetStatus(item.ID.Guid);
			if (mediaStatus == null)
				return;

			mediaStatus.Status = 100;
		}

		/// <summary>
		/// Uploads the progress changed.
		/// </summary>
		/// <param name="mediaProvider">The media provider.</param>
		/// <param name="embedCode">The embed code.</param>
		/// <param name="progressPercentage">The progress percentage.</param>
		protected virtual void UploadProgressChanged(MediaManager mediaProvider, string embedCode, int progressPercentage)
		{
			Item item = ItemHelper.GetItemByEmbedCode(mediaProvider.Account, embedCode, Manager.Enums.ContentType.Video);
			if (item == null)
				return;

			string itemEmbedCode = item[Templates.MediaElement.Embed];
			if (string.IsNullOrEmpty(itemEmbedCode))
				return;

			UploadVideoStatus mediaStatus = UploadVideoStatuses.GetStatus(item.ID.Guid);
			if (mediaStatus == null)
				return;

			// The percentage is stored unchanged, so a report of 100 also counts as complete for
			// OnCancelStatus.
			mediaStatus.Status = progressPercentage;
		}

		/// <summary>
		/// Uploads the failed.
		/// </summary>
		/// <param name="mediaProvider">The media provider.</param>
		/// <param name="embedCode">The embed code.</param>
		/// <param name="exceptionMessage">The exception message.</param>
		protected virtual void UploadFailed(MediaManager mediaProvider, string embedCode, string exceptionMessage)
		{
			Item item = ItemHelper.GetItemByEmbedCode(mediaProvider.Account, embedCode, Manager.Enums.ContentType.Video);
			if (item == null)
				return;

			string itemEmbedCode = item[Templates.MediaElement.Embed];
			if (string.IsNullOrEmpty(itemEmbedCode))
				return;

			UploadVideoStatus mediaStatus = UploadVideoStatuses.GetStatus(item.ID.Guid);
			if (mediaStatus == null)
				return;

			Log.Info("Upload failed. An Exception is: " + exceptionMessage, this);
			// Only the flag is set; the item and the remote video are left in place.
			mediaStatus.IsFailed = true;
		}

		/// <summary>
		/// Gets the media provider.
		/// </summary>
		/// <param name="apiKey">The API key.</param>
		/// <param name="apiSecret">The API secret.</param>
		protected virtual MediaManager GetMediaProvider(string apiKey, string apiSecret)
		{
			// Managers are cached for the provider's lifetime and matched by exact, case-sensitive
			// key and secret. A new pair creates one through AddMediaManager, so each manager's
			// events are wired only once.
			return providers.FirstOrDefault(pr =>
				{
					return pr.Account.APIKey.Equals(apiKey) && pr.Account.APISecret.Equals(apiSecret);
				}) ?? AddMediaManager(apiKey, apiSecret);
		}

		private void MediaManagerUploadCompleted(object sender, UploadCompletedEventArgs e)
		{
			// Senders that are not a MediaManager are ignored, since the handlers need its
			// Account.
			var mediaProvider = sender as MediaManager;

			if (mediaProvider == null)
				return;

			UploadCompleted(mediaProvider, e.EmbedCode);
		}

		private void MediaManagerUploadProgressChanged(object sender, UploadChangedEventArgs e)
		{
			var mediaProvider = sender as MediaManager;

			if (mediaProvider == null)
				return;

			UploadProgressChanged(mediaProvider, e.EmbedCode, e.ProgressPercentage);
		}

		private void MediaManagerUploadFailed(object sender, UploadCompletedEventArgs e)
		{
			var mediaProvider = sender as MediaManager;

			if (mediaProvider == null)
				return;

			UploadFailed(mediaProvider, e.EmbedCode, e.ExceptionMessage);
		}

		private MediaManager AddMediaManager(string apiKey, string apiSecret)
		{
			var mediaProvider = new MediaManager {Account = new Account(apiKey, apiSecret)};
			mediaProvider.UploadProgressChanged += MediaManagerUploadProgressChanged;
			mediaProvider.UploadCompleted += MediaManagerUploadCompleted;
			mediaProvider.UploadFailed += MediaManagerUploadFailed;

			providers.Add(mediaProvider);
			return mediaProvider;
		}
	}
}
