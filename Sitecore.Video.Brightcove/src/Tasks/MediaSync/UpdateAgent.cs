/*
 * Turns a set of configured publisher ids into queue entries. AddPublisherId parses and collects
 * the ids. Run checks each id and writes one UpdateSitecore queue item for it in the configured
 * database. Run only writes these items; the queue processing that reads them back does the actual
 * sync.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Sitecore.Data;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Diagnostics;
using Sitecore.Video.Brightcove.Entities.Items;
using Sitecore.Video.Brightcove.Queue;

namespace Sitecore.Video.Brightcove.Tasks.MediaSync
{
	public class UpdateAgent
	{
		public string Database { get; set; }

		protected virtual HashSet<long> PublisherIds { get; set; }

		/// <summary>
		/// Ids that cannot be parsed as a long are logged and ignored. For a duplicate id the set
		/// stays unchanged, but the "added" message is still logged.
		/// </summary>
		public virtual void AddPublisherId(string value)
		{
			if (this.PublisherIds == null)
			{
				this.PublisherIds = new HashSet<long>();
			}

			var id = 0L;

			if (!long.TryParse(value, out id))
			{
				Log.Error(string.Format("(UpdateAgent) - Unable to add publisher id to UpdateAgent because {0} is not a valid id.", value));
				return;
			}

			if (!this.PublisherIds.Contains(id))
			{
				this.PublisherIds.Add(id);
			}

			Log.Info(string.Format("(UpdateAgent) - Publisher id {0} has been added to the UpdateAgent.", value));
		}

		public virtual void Run()
		{
			var stopWatch = new Stopwatch();

			stopWatch.Start();

			foreach (var publisherId in this.PublisherIds)
            {
                // An invalid id is logged and skipped, and the loop goes on to the remaining ids.
                if (!VideoInboundManager.IsValidPublisherId(publisherId))
                {
                    Log.Error(string.Format("(UpdateAgent) - {0} is not a valid publisher id.", publisherId));
                    continue;
                }

                var database = Sitecore.Data.Database.GetDatabase(this.Database);

                // A missing database ends the whole run, so no later ids are queued and the run
                // time is not logged.
                if (database == null)
                {
                    Log.Error(string.Format("(UpdateAgent) - {0} is not a valid content database.", this.Database));

                    return;
                }

                // UpdateSitecore makes HandleQueueItem pull both the videos and the playlists of
                // this publisher.
                var queueItemParameters = new VideoQueueItemParameters { Action = VideoQueueActions.UpdateSitecore, PublisherId = publisherId, Database = database };

                VideoQueueManager.WriteQueueItemForSitecore(queueItemParameters);
            }

			stopWatch.Stop();

			Log.Info(string.Format("(UpdateAgent) - Run() time: {0}", stopWatch.Elapsed));
		}
	}
}
