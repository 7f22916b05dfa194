/*
 * Builds queues of sync operations by comparing local records (media carcass, labels, players)
 * with what the remote API currently holds. Each Get*Operations method first loads the remote
 * list, then queues Delete for local entries missing remotely, Update (and for labels Move) for
 * changed ones, and Add for remote entries with no local match. The media and label methods page
 * through the API 500 items at a time, following next_page until it is empty. GetAllOperations
 * chains the three queues in a fixed order. Account must be set first, because every request and
 * the shared MediaManager read it.
 */
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Provider.Logic;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Logic.Publish;
using Sitecore.Ooyala.Provider.Logic.Synchronization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Sitecore.Ooyala.Provider.Managers
{
	public class OperationsManager
	{
		public OperationsManager()
		{

		}
		public Account Account { get; set; }

		/// <summary>
		/// Shared by the update and add paths; its Account is reassigned from this.Account just
		/// before each parse.
		/// </summary>
		private MediaManager mediaManager = new MediaManager();

		private const string PageSize = "500";

		public OperationsQueue GetMediaOperations(MediaListCarcass carcass)
		{
			OperationsQueue retVal = new OperationsQueue();
			JObject page = null;
			string nextPageToken = null;
			// Holds assets from every page, so comparisons run against the whole remote set and
			// not just the last page.
			JArray items = new JArray();
			do
			{
				RequestManager request = new RequestManager();
				request.Account = this.Account;
				request.BaseUrl = Settings.APIBaseUrl;
				request.Function = "/v2/assets";
				request.Method = RequestManager.MethodType.GET;
				request.Parameters = new SortedDictionary<string, string>();
				request.Parameters.Add("include", "labels");
				// Default limit is 20, setting to 500 (maximum, to reduce number of calls);
				request.Parameters.Add("limit", PageSize);

				if (!string.IsNullOrEmpty(nextPageToken))
				{
					// next_page holds a URL, so only its page_token query value is carried into
					// the next request; limit and include are rebuilt each time.
					var queryDictionary = HttpUtility.ParseQueryString(nextPageToken.Split('?')[1]);
					request.Parameters.Add("page_token", queryDictionary["page_token"]);
				}

				string response = request.GetResponse();
				page = JObject.Parse(response);
				foreach (JObject item in (JArray)page["items"])
				{
					items.Add(item);
				}
				nextPageToken = (string)page["next_page"];
			}
			while (!string.IsNullOrEmpty(nextPageToken));
			JToken cloudItem;

			foreach (var element in carcass)
			{
				// When an embed code appears more than once, the last copy in the collected list
				// wins.
				cloudItem = items.Where(e => (string)e["embed_code"] == element.EmbedCode).LastOrDefault();
				if (cloudItem == null)
				{
					retVal.Enqueue(new MediaOperation(element.EmbedCode, Operation.OperationType.Delete));
				}
				else if (element.UpdatedAt < DateTime.Parse((string)cloudItem["updated_at"]))
				{
					// Update is queued only when the remote updated_at is strictly later than the
					// local UpdatedAt. Equal or older timestamps queue nothing.
					mediaManager.Account = this.Account;
					retVal.Enqueue(new MediaOperation(element.EmbedCode, Operation.OperationType.Update, mediaManager.ParseToMediaObject(cloudItem)));
				}
			}

			// Only the video and channel asset types get Add operations. Within the queue, all
			// video adds come before channel adds, and both come after every delete and update.
			EnqueueAddOperations("video", items, carcass, retVal); // Videos add operations
			EnqueueAddOperations("channel", items, carcass, retVal); // Channels add operations

			return retVal;
		}

		public OperationsQueue GetLabelsOperations(List<Label> curent)
		{
			var retVal = new OperationsQueue();
			JObject page = null;
			string nextPageToken = null;
			// Keyed by label id so each local label is found in one lookup. Dictionary.Add throws
			// if two pages return the same id.
			Dictionary<string, JObject> items = new Dictionary<string, JObject>();
			do
			{
				RequestManager request = new RequestManager();
				request.Account = this.Account;
				request.BaseUrl = Settings.APIBaseUrl;
				request.Function = "/v2/labels";
				request.Method = RequestManager.MethodType.GET;
				request.Parameters = new SortedDictionary<string, string>();
				// Default limit is 20, setting to 500 (maximum, to reduce number of calls);
				request.Parameters.Add("limit", PageSize);

				if (!string.IsNullOrEmpty(nextPageToken))
				{
					var queryDictionary = HttpUtility.ParseQueryString(nextPageToken.Split('?')[1]);
					request.Parameters.Add("page_token", queryDictionary["page_token"]);
				}

				string response = request.GetResponse();
				page = JObject.Parse(response);
				JArray tempItems = (JArray)page["items"];
				nextPageToken = (string)page["next_page"];
				foreach (JObject item in tempItems)
				{
					items.Add((string)item["id"], item);
				}
			}
			while (!string.IsNullOrEmpty(nextPageToken));

			JObject cloudLabel;
			foreach (var label in curent)
			{
				cloudLabel = null;
				if (items.ContainsKey(label.ID))
				{
					cloudLabel = items[label.ID];
				}

				if (cloudLabel == null)
				{
					retVal.Enqueue(new LabelOperation(label.ID, Operation.OperationType.Delete));
				}
				else
				{
					// A label whose name and parent both changed gets two operations, Update then
					// Move. Both carry the same parsed remote label.
					if (label.Name != (string)cloudLabel["name"])
					{
						retVal.Enqueue(new LabelOperation(label.ID, Operation.OperationType.Update, Label.Parse(cloudLabel)));
					}
					if (label.ParentId != (string)cloudLabel["parent_id"])
					{
						retVal.Enqueue(new LabelOperation(label.ID, Operation.OperationType.Move, Label.Parse(cloudLabel)));
					}
				}
			}

			foreach (var labPair in items)
			{
				// Remote labels with no local id match become Add operations, queued after all
				// deletes, updates and moves.
				var label = curent.Where(l => l.ID == labPair.Key).FirstOrDefault();
				if (label == null)
				{
					label = Label.Parse(labPair.Value);
					retVal.Enqueue(new LabelOperation(label.ID, Operation.OperationType.Add, label));
				}
			}

			return retVal;
		}

		public OperationsQueue GetPublishOperations(List<Player> curent)
		{
			var retVal = new OperationsQueue();
			var pManager = new PlayersManager();
			pManager.Account = Account;

			// Players come from one PlayersManager call, with none of the paging used above.
			List<Player> cloudPlayers = pManager.GetPlayers();

			Player cloudPlayer;
			foreach (var pl in curent)
			{
				cloudPlayer = cloudPlayers.Where(p => p.ID == pl.ID).LastOrDefault();

				if (cloudPlayer == null)
				{
					retVal.Enqueue(new PublishOperation(pl.ID, Operation.OperationType.Delete));
				}
				else if (cloudPlayer != pl)
				{
					// Changes are detected with the Player != operator, so what counts as changed
					// depends on how Player defines it. The update carries the remote player.
					retVal.Enqueue(new PublishOperation(cloudPlayer.ID, Operation.OperationType.Update, cloudPlayer));
				}
			}

			foreach (var player in cloudPlayers)
			{
				// Remote players with no local id match are queued as Add after every delete and
				// update.
				var localPlayer = curent.Where(p => p.ID == player.ID).FirstOrDefault();
				if (localPlayer == null)
				{
					retVal.Enqueue(new PublishOperation(player.ID, Operation.OperationType.Add, player));
				}
			}

			return retVal;
		}

		public OperationsQueue GetAllOperations(MediaListCarcass carcass, List<Label> curentLabels, List<Player> curentPlayers)
		{
			var media = GetMediaOperations(carcass);
			var labels = GetLabelsOperations(curentLabels);
			var publish = GetPublishOperations(curentPlayers);
			// The combined order is media, then labels, then players. Each part keeps its own
			// internal order.
			var operations = media.ToList();
			operations.AddRange(labels);
			operations.AddRange(publish);
			return new OperationsQueue(operations);
		}

		private void EnqueueAddOperations(string type, JArray items, MediaListCarcass carcass, OperationsQueue queue)
		{
			CarcassElement existing;

			foreach (JToken item in items)
			{
				if ((string)item["asset_type"] == type)
				{
					// This scans the whole carcass once for each asset of the given type, and an
					// asset is added only when no local element has its embed code.
					existing = carcass.Where(e => e.EmbedCode == (string)item["embed_code"]).LastOrDefault();
					if (existing == null)
					{
						mediaManager.Account = this.Account;
						queue.Enqueue(new MediaOperation((string)item["embed_code"], Operation.OperationType.Add, mediaManager.ParseToMediaObject(item)));
					}
				}
			}
		}
	}
}
