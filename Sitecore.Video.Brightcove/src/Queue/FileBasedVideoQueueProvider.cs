/*
 * Keeps a queue of Brightcove sync work as XML files in a folder under the Sitecore data folder,
 * one file per queued item. The two write methods serialize a queue item into a new, uniquely
 * named file. ProcessQueue reads the files back lazily and filters them by publisher id, or takes
 * all of them for -1. HandleQueueItem then routes each item by its action to an inbound pull or to
 * an outbound update or delete. The file is deleted only after its handler returns, so an item
 * whose handling throws stays on disk for a later run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.IO;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;
using Sitecore.Video.Brightcove.Communication.Outbound.Input;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Tasks.MediaSync;
using Log = Sitecore.Video.Brightcove.Diagnostics.Log;

namespace Sitecore.Video.Brightcove.Queue
{
	public class FileBasedVideoQueueProvider : VideoQueueProviderBase
	{
		private ProcessQueueAgent _ProcessQueueAgent;
		
		/// <summary>
		/// Returns a list holding one field: the name and value of the item's "ID" field.
		/// UpdateBrightcove and DeleteFromBrightcove later read this "ID" entry back from the queue
		/// item through GetValueFromFields.
		/// </summary>
		public override List<BrightcoveQueueField> GetQueueFieldList(Item item)
		{
			Assert.ArgumentNotNull(item, "item");

			var idField = item.Fields["ID"];

			return new List<BrightcoveQueueField> { new BrightcoveQueueField(idField.Name, idField.Value) };
		}

		/// <summary>
		/// Queues a whole-publisher inbound sync that carries no item, template or fields.
		/// HandleQueueItem decides from the action whether videos, playlists or both are pulled.
		/// </summary>
		public override BrightcoveQueueItem WriteQueueItemForSitecore(VideoQueueItemParameters parameters)
		{
			Assert.ArgumentNotNull(parameters, "parameters");
			Assert.ArgumentNotNull(parameters.Action, "parameters.Action");
			Assert.ArgumentCondition(parameters.PublisherId != 0, "parameters.PublisherId", "Publisher ID must be specified in order to write an item to the video queue.");
			
			// This overload takes only the action, the publisher and the database, so
			// UpdateBrightcove and DeleteFromBrightcove have no fields to act on for such an item.
			var queueItem = new BrightcoveQueueItem(parameters.Action, parameters.PublisherId, parameters.Database);

			WriteQueueItemToFile(queueItem);

			Log.Info(string.Format("(VideoQueueProvider) - Queue item for an inbound update for publisher id {0} written to file", queueItem.PublisherId));

			return queueItem;
		}

		/// <summary>
		/// Queues outbound work for one Sitecore item, recording its template ID, item ID, database
		/// and the given fields. The template ID later decides whether the item is handled as a
		/// video or as a playlist.
		/// </summary>
		public override BrightcoveQueueItem WriteQueueItemForItem(VideoQueueItemParameters parameters)
		{
			Assert.ArgumentNotNull(parameters, "parameters");
			Assert.ArgumentNotNull(parameters.Action, "parameters.Action");
			Assert.ArgumentNotNull(parameters.Item, "parameters.Item");
			Assert.ArgumentNotNull(parameters.QueueFields, "parameters.QueueFields");
			Assert.ArgumentCondition(parameters.PublisherId != 0, "parameters.PublisherId", "Publisher ID must be specified in order to write an item to the video queue.");

			var queueItem = new BrightcoveQueueItem(parameters.Action, parameters.PublisherId, parameters.Item.TemplateID, parameters.Item.ID, parameters.Item.Database, parameters.QueueFields);

			WriteQueueItemToFile(queueItem);

			Log.Info(string.Format("(VideoQueueProvider) - Queue item {0} for an outbound update written to file", queueItem.QueueId));

			return queueItem;
		}

		protected virtual string FileExtension
		{
			get
			{
				return ".xml";
			}
		}

		protected virtual string FolderName
		{
			get
			{
				return "brightcove";
			}
		}

		protected virtual string AllPublisherIds
		{
			get
			{
				return "AllPublisherIds";
			}
		}

		protected virtual DirectoryInfo GetQueueDirectory()
		{
			// The folder is named FolderName, "brightcove", inside Settings.DataFolder, and
			// MapPath turns that into a physical path.
			var path = FileUtil.MapPath(FileUtil.MakePath(Settings.DataFolder, FolderName));

			if (File.Exists(path))
			{
				return new DirectoryInfo(path);
			}

			// Directory.CreateDirectory returns a DirectoryInfo for the folder, whether it creates
			// it or it already exists.
			return Directory.CreateDirectory(path);
		}

		/// <summary>
		/// Takes the queue item so an override can give it its own folder. Here every item shares
		/// the one queue folder, which GetQueueItemCount and ReadAllQueueItems also scan.
		/// </summary>
		protected virtual DirectoryInfo GetQueueDirectory(BrightcoveQueueItem queueItem)
		{
			return GetQueueDirectory();
		}

		protected virtual string GetQueueItemFilePath(BrightcoveQueueItem queueItem, DirectoryInfo directory)
		{
			Assert.ArgumentNotNull(queueItem, "queueItem");
			Assert.ArgumentNotNull(directory, "directory");

			// The name is time stamp (24-hour clock), a unique part, then action and publisher id, so
			// that writes in the same tick for one action and publisher do not share a name.
			var fileName = DateTime.Now.ToString("yyyyMMddHHmmssffff") + Guid.NewGuid().ToString("N") + queueItem.Action + queueItem.PublisherId + this.FileExtension;

			return FileUtil.MakePath(directory.FullName, fileName);
		}

		/// <summary>
		/// The file is written in FileMode.Create. Its path is the one ReadQueueItem later stores
		/// as QueueId, which is the path HandleQueueItem deletes.
		/// </summary>
		protected virtual void WriteQueueItemToFile(BrightcoveQueueItem queueItem)
		{
			Assert.ArgumentNotNull(queueItem, "queueItem");

			var queueDirectory = GetQueueDirectory(queueItem);

			var filePath = GetQueueItemFilePath(queueItem, queueDirectory);

			using (var stream = File.Open(filePath, FileMode.Create))
			{
				var xmlSerializer = new XmlSerializer(typeof(BrightcoveQueueItem));

				xmlSerializer.Serialize(stream, queueItem);
			}
		}

		/// <summary>
		/// Counts every file in the queue folder, including any that ReadAllQueueItems would fail
		/// to read and skip.
		/// </summary>
		public override int GetQueueItemCount()
		{
			var queueDirectory = GetQueueDirectory();

			return queueDirectory.GetFiles().Length;
		}

		/// <summary>
		/// The agent is created on the first call and then reused for later calls on this provider
		/// instance.
		/// </summary>
		public override ProcessQueueAgent GetProcessQueueAgent()
		{
			if (_ProcessQueueAgent == null)
			{
				_ProcessQueueAgent = new ProcessQueueAgent();
			}

			return _ProcessQueueAgent;
		}

		/// <summary>
		/// Lazy: each file is opened only when the caller reaches it. Files that fail to
		/// be read are logged and skipped, and stay in the folder for a later run.
		/// </summary>
		public override IEnumerable<BrightcoveQueueItem> ReadAllQueueItems()
		{
			var queueDirectory = GetQueueDirectory();

			// The file list is taken once, when enumeration starts, so files written during a run
			// are picked up only by a later run.
			var files = queueDirectory.GetFiles();

			foreach (var file in files)
			{
				BrightcoveQueueItem queueItem;

				try
				{
					queueItem = ReadQueueItem(file.FullName);
				}
				catch (Exception ex)
				{
					Log.Error(string.Format("(VideoQueueProvider) - Failed to read queue item {0} : Exception {1}", file.FullName, ex.Message));

					continue;
				}

				yield return queueItem;
			}
		}

		/// <summary>
		/// Finds the first field with the given name and asserts that it exists, so a missing field
		/// throws. The value is then parsed as a long: a field "ID" with value "123" gives 123.
		/// </summary>
		protected virtual long GetValueFromFields(string fieldName, BrightcoveQueueItem queueItem, long defaultValue)
		{
			Assert.ArgumentNotNullOrEmpty(fieldName, "fieldName");
			Assert.ArgumentNotNull(queueItem, "queueItem");

			var field = queueItem.Fields.FirstOrDefault(i => i.Name == fieldName);

			Assert.IsNotNull(field, "Field {0} does not exist in queue item", new object[] { fieldName });

			long.TryParse(field.Value, out defaultValue);

			return defaultValue;
		}
		
		protected virtual void UpdateBrightcove(BrightcoveQueueItem queueItem)
		{
			Assert.ArgumentNotNull(queueItem, "queueItem");

			// Items queued without fields return here. Without this check, GetValueFromFields
			// would throw when it asserts that the "ID" field exists.
			if (queueItem.Fields == null || queueItem.Fields.Count == 0)
			{
				return;
			}

			var id = GetValueFromFields("ID", queueItem, 0);
			
			ID templateID;

			// The video template is checked first. A template ID that matches neither the video
			// nor the playlist template does nothing, and HandleQueueItem still deletes the file.
			ID.TryParse(queueItem.TemplateID, out templateID);

			if (templateID == BrightcoveTemplates.Video.ID)
			{				
				UpdateVideoInBrightcove(id, queueItem);

				return;
			}

			if (templateID == BrightcoveTemplates.Playlist.ID)
			{
				UpdatePlaylistInBrightcove(id, queueItem);
			}
		}

		/// <summary>
		/// Loads the item by its Sitecore ID from the database named in the queue item and sends
		/// all of its fields to Brightcove. videoId is used only in the log messages.
		/// </summary>
		protected virtual void UpdateVideoInBrightcove(long videoId, BrightcoveQueueItem queueItem)
		{
			var database = Database.GetDatabase(queueItem.DatabaseName);

			var item = (VideoItem)database.GetItem(new ID(queueItem.ItemID));

			// A null item throws here. ProcessQueue catches the exception and logs it, and the
			// file is not deleted.
			Assert.ArgumentCondition(item != null, "queueItem", string.Format("(VideoQueueProvider) - Item {0} is not a VideoItem.", queueItem.ItemID));

			var parameters = new UpdateVideoParameters();

			var callArguments = new UpdateVideoCallArgs { UseAllVideoItemFields = true, VideoItem = item, Parameters = parameters };

			// The manager returns true on success.
			var failed = !VideoOutboundManager.UpdateVideo(callArguments);

			if (failed)
			{
				Log.Error(string.Format("(VideoQueueProvider) - Unable to update video with id {0}", videoId));

				return;
			}

			Log.Info(string.Format("(VideoQueueProvider) - Updated video with id {0}", videoId));
		}

		/// <summary>
		/// Works the same way as the video update, but for playlist items through UpdatePlaylist.
		/// </summary>
		protected virtual void UpdatePlaylistInBrightcove(long playlistId, BrightcoveQueueItem queueItem)
		{
			var database = Database.GetDatabase(queueItem.DatabaseName);

			var item = (PlaylistItem)database.GetItem(new ID(queueItem.ItemID));

			Assert.ArgumentCondition(item != null, "queueItem", string.Format("(VideoQueueProvider) - Item {0} is not a PlaylistItem.", queueItem.ItemID));

			var parameters = new UpdatePlaylistParameters();

			var callArguments = new UpdatePlaylistCallArgs { UseAllPlaylistItemFields = true, PlaylistItem = item, Parameters = parameters };

			var failed = !VideoOutboundManager.UpdatePlaylist(callArguments);

			if (failed)
			{
				Log.Error(string.Format("(VideoQueueProvider) - Unable to update playlist with id {0}", playlistId));

				return;
			}

			Log.Info(string.Format("(VideoQueueProvider) - Updated playlist with id {0}", playlistId));
		}

		/// <summary>
		/// Unlike UpdateBrightcove, this has no early return for empty fields, so a queue item
		/// without an "ID" field throws in GetValueFromFields.
		/// </summary>
		protected virtual void DeleteFromBrightcove(BrightcoveQueueItem queueItem)
		{
			Assert.ArgumentNotNull(queueItem, "queueItem");

			var id = GetValueFromFields("ID", queueItem, 0);

			ID templateID;

			ID.TryParse(queueItem.TemplateID, out templateID);

			if (templateID == BrightcoveTemplates.Video.ID)
			{
				DeleteVideoFromBrightcove(id, queueItem);

				return;
			}

			if (templateID == BrightcoveTemplates.Playlist.ID)
			{
				DeletePlaylistFromBrightcove(id, queueItem);
			}
		}

		/// <summary>
		/// The Brightcove id is taken from the queued "ID" field and passed as PlaylistId. The
		/// Sitecore item is found with SelectSingleItem, using ItemID as the query.
		/// </summary>
		protected virtual void DeletePlaylistFromBrightcove(long playlistId, BrightcoveQueueItem queueItem)
		{
			Assert.ArgumentNotNull(queueItem, "queueItem");

			var database = Database.GetDatabase(queueItem.DatabaseName);

			var item = (PlaylistItem)database.SelectSingleItem(queueItem.ItemID);

			Assert.ArgumentCondition(item != null, "queueName", string.Format("(VideoQueueProvider) - Item {0} is not a PlaylistItem.", queueItem.ItemID));

			var parameters = new DeletePlaylistParameters();

			parameters.PlaylistId = playlistId;

			var callArguments = new DeletePlaylistCallArgs { PlaylistItem = item, Parameters = parameters };

			var failed = !VideoOutboundManager.DeletePlaylist(callArguments);

			if (failed)
			{
				Log.Error(string.Format("(VideoQueueProvider) - Unable to delete playlist with id {0}", playlistId));

				return;
			}

			Log.Info(string.Format("(VideoQueueProvider) - Deleted playlist with id {0}", playlistId));
		}

		/// <summary>
		/// Mirrors the playlist delete: the queued "ID" value becomes VideoId, and a null item
		/// throws before any call is made.
		/// </summary>
		protected virtual void DeleteVideoFromBrightcove(long videoId, BrightcoveQueueItem queueItem)
		{
			Assert.ArgumentNotNull(queueItem, "queueItem");

			var database = Database.GetDatabase(queueItem.DatabaseName);

			var item = (VideoItem)database.SelectSingleItem(queueItem.ItemID);

			Assert.ArgumentCondition(item != null, "queueName", string.Format("(VideoQueueProvider) - Item {0} is not a VideoItem.", queueItem.ItemID));

			var parameters = new DeleteVideoParameters();

			parameters.VideoId = videoId;

			var callArguments = new DeleteVideoCallArgs { VideoItem = item, Parameters = parameters };

			var failed = !VideoOutboundManager.DeleteVideo(callArguments);

			if (failed)
			{
				Log.Error(string.Format("(VideoQueueProvider) - Unable to delete video with id {0}", videoId));

				return;
			}

			Log.Info(string.Format("(VideoQueueProvider) - Deleted video with id {0}", videoId));
		}

		/// <summary>
		/// Routes the item by its action. Three video actions pull videos, two playlist actions
		/// pull playlists, and the account-wide actions pull both, videos first.
		/// </summary>
		protected virtual void HandleQueueItem(BrightcoveQueueItem queueItem)
		{
			if (queueItem.Action == VideoQueueActions.UpdateSitecoreVideos || queueItem.Action == VideoQueueActions.ForceContent || queueItem.Action == VideoQueueActions.DownloadVideo)
			{
				this.GetVideosFromBrightcove(queueItem.PublisherId, queueItem.DatabaseName);
			}
			else if (queueItem.Action == VideoQueueActions.UpdateSitecorePlaylists || queueItem.Action == VideoQueueActions.DownloadPlaylistLibrary)
			{
				this.GetPlaylistsFromBrightcove(queueItem.PublisherId, queueItem.DatabaseName);
			}
			else if (queueItem.Action == VideoQueueActions.UpdateSitecore || queueItem.Action == VideoQueueActions.DownloadAccountLibrary)
			{		
				this.GetVideosFromBrightcove(queueItem.PublisherId, queueItem.DatabaseName);

				this.GetPlaylistsFromBrightcove(queueItem.PublisherId, queueItem.DatabaseName);
			}
			else if (queueItem.Action == VideoQueueActions.UpdateBrightcove)
			{
				this.UpdateBrightcove(queueItem);
			}
			else if (queueItem.Action == VideoQueueActions.DeleteBrightcove)
			{
				this.DeleteFromBrightcove(queueItem);
			}

			// QueueId holds the path set by ReadQueueItem. The file is deleted even when no branch
			// matched, so an item with an unknown action is dropped without any work. If a handler
			// throws, this line is never reached and the file stays.
			File.Delete(queueItem.QueueId);

			Log.Info(string.Format("(VideoQueueProvider) - Queue item {0} was handled and the file deleted", queueItem.QueueId));
		}

		/// <summary>
		/// A publisher id of -1 tells ProcessQueue to handle the items of every publisher.
		/// </summary>
		protected static readonly long ALL_PUBLISHER_ID_SYNC = -1;

		public override void ProcessQueue(long publisherId, Database database)
		{
			var processAll = publisherId == ALL_PUBLISHER_ID_SYNC;

			// overallCount counts every readable item, including those skipped for another
			// publisher. handledCount counts only items that were handled without an exception.
			// For example, 5 files with 3 for publisher 42, one of which throws, logs "2 of 5".
			var overallCount = 0;
			var handledCount = 0;

			foreach (var queueItem in this.ReadAllQueueItems())
			{
				overallCount++;

				if (!processAll && queueItem.PublisherId != publisherId)
				{
					continue;
				}

				try
				{
					var apiAccountSettings = VideoOutboundManager.GetApiAccountSettings(queueItem.PublisherId);

					// With no account settings the item is skipped and its file is kept, so it is
					// retried once settings exist.
					if (apiAccountSettings == null)
					{
						Log.Error(string.Format("(VideoQueueProvider) - Unable to find API account settings for publisher id {0}", queueItem.PublisherId));

						continue;
					}

					HandleQueueItem(queueItem);

					handledCount++;
				}
				catch (Exception ex)
				{
					Log.Error(string.Format("(VideoQueueProvider) - Failed to process queue item {0} : Exception {1}", queueItem.QueueId, ex.Message));
				}

			}
			
			string value = null;

			if (processAll)
			{
				value = "all publisher ids";
			}
			else
			{
				value = string.Format("publisher id {0}", publisherId);
			}

			Log.Info(string.Format("(VideoQueueProvider) - {0} of {1} queue items processed for {2}", handledCount, overallCount, value));
		}

		/// <summary>
		/// queueId is the full file path. It is copied into QueueId so that HandleQueueItem can
		/// delete this file after handling it.
		/// </summary>
		public override BrightcoveQueueItem ReadQueueItem(string queueId)
		{
			var xmlSerializer = new XmlSerializer(typeof(BrightcoveQueueItem));
			
			using (var stream = new FileStream(queueId, FileMode.Open))
			{
				var queueItem = (BrightcoveQueueItem)xmlSerializer.Deserialize(stream);

				queueItem.QueueId = queueId;

				Log.Info(string.Format("(VideoQueueProvider) - Read queue item {0} from the file", queueItem.QueueId));

				return queueItem;
			}
		}
	}
}
