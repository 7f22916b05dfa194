using System;
using System.Collections.Generic;
using System.Diagnostics;
using Sitecore.Data;
using Sitecore.Globalization;
using Sitecore.IO;
using Sitecore.SecurityModel;
using Sitecore.Video.Brightcove.Queue;
using Sitecore.Video.Brightcove.Diagnostics;

namespace Sitecore.Video.Brightcove.Tasks.MediaSync
{
	/// <summary>
	/// Runs queue processing while keeping one run per publisher, and an all-publishers run
	/// exclusive with every other run.
	/// </summary>
	public class ProcessQueueAgent
	{
		public string Database { get; set; }

		/// <summary>
		/// Static, so the running set is shared by every agent instance, including the one each
		/// provider creates.
		/// </summary>
		private static HashSet<long> _publisherIdSet = null;

		protected static readonly long ALL_PUBLISHER_ID_SYNC = -1;

		private static object lockHandle = new object();

		public ProcessQueueAgent()
		{ }

		public virtual void Run()
		{
			// Held for the whole run, so scheduled runs never overlap; ProcessQueue called
			// directly holds this lock only while checking and marking its id.
			lock (lockHandle)
			{
				var stopWatch = new Stopwatch();

				stopWatch.Start();

				var database = Sitecore.Data.Database.GetDatabase(this.Database);

				if (database == null)
				{
					Log.Error("(ProcessQueueAgent) - No database was specified or the specified database could not be located.");

					return;
				}

				ProcessQueue(ALL_PUBLISHER_ID_SYNC, database);

				stopWatch.Stop();

				Log.Info(string.Format("(ProcessQueueAgent) - Run() time: {0}", stopWatch.Elapsed));
			}
		}

		public virtual void ProcessQueue(long publisherId, Database database)
		{
			lock (lockHandle)
			{
				if (this.IsProcessRunning(publisherId))
				{
					Log.Info(string.Format("(ProcessQueueAgent) - The queue is currently being processed for publisher id {0}.", publisherId));

					return;
				}

				// Added under the same lock as the running check, so no other caller can pass
				// the check before this id is added.
				this.AddProcessRunning(publisherId);
			}

			try
			{
				VideoQueueManager.ProcessQueue(publisherId, database);
			}
			finally
			{
				// Always removed, so a thrown exception does not leave the publisher marked as
				// running.
				this.RemoveProcessRunning(publisherId);
			}
		}

		protected virtual bool IsAllPublisherIdsRunning
		{
			get
			{
				return this.PublisherIdSet.Contains(ALL_PUBLISHER_ID_SYNC);
			}
		}

		protected virtual HashSet<long> PublisherIdSet
		{
			get
			{
				if (_publisherIdSet == null)
				{
					_publisherIdSet = new HashSet<long>();
				}

				return _publisherIdSet;
			}
		}

		protected virtual bool IsProcessRunning(long publisherId)
		{
			lock (lockHandle)
			{
				if (this.PublisherIdSet.Contains(publisherId) || this.IsAllPublisherIdsRunning)
				{
					return true;
				}

				// An all-publishers run waits while any single publisher is running.
				if (publisherId == ALL_PUBLISHER_ID_SYNC && this.PublisherIdSet.Count > 0)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// HashSet is not thread-safe, so these add and remove calls take the lock.
		/// </summary>
		protected virtual void AddProcessRunning(long publisherId)
		{
			lock (lockHandle)
			{
				this.PublisherIdSet.Add(publisherId);
			}
		}

		protected virtual void RemoveProcessRunning(long publisherId)
		{
			lock (lockHandle)
			{
				this.PublisherIdSet.Remove(publisherId);
			}
		}
	}
}
