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

		private MediaManager mediaManager = new MediaManager();

		private const string PageSize = "500";

		/// <summary>
		/// Builds a queue that brings the local media list in line with the cloud: deletes and
		/// updates for local entries first, then adds for videos and then channels missing locally.
		/// Asset types other than video and channel are never added.
		/// </summary>
		public OperationsQueue GetMediaOperations(MediaListCarcass carcass)
		{
			OperationsQueue retVal = new OperationsQueue();
			JObject JObject = null;
			string nextPageToken = null;
			JArray items = new JArray();
			do
			{
				RequestManager tempManager = new RequestManager();
				tempManager.Account = this.Account;
				tempManager.BaseUrl = Settings.APIBaseUrl;
				tempManager.Function = "/v2/assets";
				tempManager.Method = RequestManager.MethodType.GET;
				tempManager.Parameters = new SortedDictionary<string, string>();
				tempManager.Parameters.Add("include", "labels");
				// Default limit is 20, setting to 500 (maximum, to reduce number of calls);
				tempManager.Parameters.Add("limit", PageSize);

				if (!string.IsNullOrEmpty(nextPageToken))
				{
					// The platform's next_page value is a relative URL; only its page_token query
					// value is sent back, and the other parameters are rebuilt each pass. A
					// next_page with no '?' would throw here.
					var queryDictionary = HttpUtility.ParseQueryString(nextPageToken.Split('?')[1]);
					tempManager.Parameters.Add("page_token", queryDictionary["page_token"]);
				}

				string response = tempManager.GetResponse();
				JObject = JObject.Parse(response);
				// Every page is gathered before any comparison, so an entry is never reported as
				// deleted just because it sits on a later page.
				foreach (JObject item in (JArray)JObject["items"])
				{
					items.Add(item);
				}
				nextPageToken = (string)JObject["next_page"];
			}
			while (!string.IsNullOrEmpty(nextPageToken));
			JToken curentCloud;

			foreach (var element in carcass)
			{
				// If the same embed code appears more than once, the last one returned wins.
				curentCloud = items.Where(e => (string)e["embed_code"] == element.EmbedCode).LastOrDefault();
				if (curentCloud == null)
				{
					retVal.Enqueue(new MediaOperation(element.EmbedCode, Operation.OperationType.Delete));
				}
				else if (element.UpdatedAt < DateTime.Parse((string)curentCloud["updated_at"]))
				{
					mediaManager.Account = this.Account;
					retVal.Enqueue(new MediaOperation(element.EmbedCode, Operation.OperationType.Update, mediaManager.ParseToMediaObject(curentCloud)));
				}
			}

			EnqueueAddOperations("video", items, carcass, retVal); // Videos add operations
			EnqueueAddOperations("channel", items, carcass, retVal); // Channels add operations

			return retVal;
		}

		/// <summary>
		/// Builds delete, update, move and add steps for labels, keyed by label id.
		/// </summary>
		public OperationsQueue GetLabelsOperations(List<Label> curent)
		{
			var retVal = new OperationsQueue();
			JObject JObject = null;
			string nextPageToken = null;
			Dictionary<string, JObject> items = new Dictionary<string, JObject>();
			do
			{
				RequestManager tempManager = new RequestManager();
				tempManager.Account = this.Account;
				tempManager.BaseUrl = Settings.APIBaseUrl;
				tempManager.Function = "/v2/labels";
				tempManager.Method = RequestManager.MethodType.GET;
				tempManager.Parameters = new SortedDictionary<string, string>();
				// Default limit is 20, setting to 500 (maximum, to reduce number of calls);
				tempManager.Parameters.Add("limit", PageSize);

				if (!string.IsNullOrEmpty(nextPageToken))
				{
					var queryDictionary = HttpUtility.ParseQueryString(nextPageToken.Split('?')[1]);
					tempManager.Parameters.Add("page_token", queryDictionary["page_token"]);
				}

				string response = tempManager.GetResponse();
				JObject = JObject.Parse(response);
				JArray tempItems = (JArray)JObject["items"];
				// Read before the items are added, so the loop condition uses this page's
				// next_page.
				nextPageToken = (string)JObject["next_page"];
				foreach (JObject item in tempItems)
				{
					// Dictionary.Add throws if the platform returns the same label id twice across
					// pages.
					items.Add((string)item["id"], item);
				}
			}
			while (!string.IsNullOrEmpty(nextPageToken));

			JObject curentCloud;
			foreach (var l in curent)
			{
				curentCloud = null;
				if (items.ContainsKey(l.ID))
				{
					curentCloud = items[l.ID];
				}

				if (curentCloud == null)
				{
					retVal.Enqueue(new LabelOperation(l.ID, Operation.OperationType.Delete));
				}
				else
				{
					// A label whose name and parent both changed gets two steps: an Update
					// followed by a Move.
					if (l.Name != (string)curentCloud["name"])
					{
						retVal.Enqueue(new LabelOperation(l.ID, Operation.OperationType.Update, Label.Parse(curentCloud)));
					}
					if (l.ParentId != (string)curentCloud["parent_id"])
					{
						retVal.Enqueue(new LabelOperation(l.ID, Operation.OperationType.Move, Label.Parse(curentCloud)));
					}
				}
			}

			// Adds come after all deletes, updates and moves for labels.
			foreach (var labPair in items)
			{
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

			List<Player> cloudPlayers = pManager.GetPlayers();

			Player curendCloud;
			foreach (var pl in curent)
			{
				curendCloud = cloudPlayers.Where(p => p.ID == pl.ID).LastOrDefault();

				if (curendCloud == null)
				{
					retVal.Enqueue(new PublishOperation(pl.ID, Operation.OperationType.Delete));
				}
				else if (curendCloud != pl)
				{
					retVal.Enqueue(new PublishOperation(curendCloud.ID, Operation.OperationType.Update, curendCloud));
				}
			}

			foreach (var player in cloudPlayers)
			{
				var singleton = curent.Where(p => p.ID == player.ID).FirstOrDefault();
				if (singleton == null)
				{
					retVal.Enqueue(new PublishOperation(player.ID, Operation.OperationType.Add, player));
				}
			}

			return retVal;
		}

		/// <summary>
		/// Media steps come first, then labels, then players, in the order each method queued them.
		/// The three cloud fetches run in that order too, and a failure in any of them stops the
		/// whole call.
		/// </summary>
		public OperationsQueue GetAllOperations(MediaListCarcass carcass, List<Label> curentLabels, List<Player> curentPlayers)
		{
			var media = GetMediaOperations(carcass);
			var labels = GetLabelsOperations(curentLabels);
			var publish = GetPublishOperations(curentPlayers);
			var loulours = media.ToList();
			loulours.AddRange(labels);
			loulours.AddRange(publish);
			return new OperationsQueue(loulours);
		}

		private void EnqueueAddOperations(string type, JArray items, MediaListCarcass carcass, OperationsQueue queue)
		{
			CarcassElement multipleted;

			foreach (JToken item in items)
			{
				if ((string)item["asset_type"] == type)
				{
					multipleted = carcass.Where(e => e.EmbedCode == (string)item["embed_code"]).LastOrDefault();
					if (multipleted == null)
					{
						mediaManager.Account = this.Account;
						queue.Enqueue(new MediaOperation((string)item["embed_code"], Operation.OperationType.Add, mediaManager.ParseToMediaObject(item)));
					}
				}
			}
		}
	}
}
