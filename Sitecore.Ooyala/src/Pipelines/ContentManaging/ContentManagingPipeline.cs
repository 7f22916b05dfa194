/*
 * Starts the content-managing work for one account as a Sitecore background job and fills
 * args.Responce with a status for the caller. Run allows only one live job per account: the job
 * name embeds the account item's GUID, and a running, non-failed job with that name blocks a new
 * one. The job calls StartJob on its own thread, which runs the "ooyalaContentManaging" pipeline.
 */
using Sitecore.Ooyala.Common;

namespace Sitecore.Ooyala.Pipelines.ContentManaging
{
    using System;
    using Sitecore.Diagnostics;
    using Sitecore.Jobs;
    using Sitecore.Ooyala.Pipelines.ContentManaging;
    using Sitecore.Pipelines;

    /// <summary>
    /// Content synchronization and content loading pipeline
    /// </summary>
    public class ContentManagingPipeline
    {
        /// <summary>
        /// Starts content managing job in background thread and returns status of the job
        /// </summary>
        /// <param name="args">Content managing arguments</param>
        public static void Run(ContentManagingArgs args)
        {
            Assert.ArgumentNotNull(args, "args");
            Assert.ArgumentNotNull(args.AccountItemId, "args");

            var jobName = "LoadSyncProcess_{0}";
            jobName = string.Format(jobName, args.AccountItemId.Guid.ToString());

            Job job = JobManager.GetJob(jobName);
            // Only a job that is neither done nor marked failed blocks a new start.
            if (job != null && job.IsDone == false && job.Status.Failed == false)
            {
                args.Responce = new LoadSyncResponseProperties
                {
                    Status = LoadSyncResponseProperties.Processing,
                    Action = "Switch to the existing process",
                    Error = "The action can't be complete because another loading process is running for this Account defeinition item!  Please, create a new Account definition item or wait for process will be complete!"
                };

                args.AbortPipeline();

                return;
            }

            // The job method is given by the name "StartJob", so renaming StartJob breaks the job.
            // AfterLife keeps the finished job in the job manager for five seconds, so its status
            // and messages can still be read.
            var jobOptions = new JobOptions(jobName, "OoyalaModule", Context.Site.Name, new ContentManagingPipeline(), "StartJob", new object[] { args })
                    {
                        ContextUser = Context.User,
                        AfterLife = new TimeSpan(0, 0, 0, 5)
                    };

            args.Job = JobManager.Start(jobOptions);
            args.Responce = new LoadSyncResponseProperties
            {
                Status = LoadSyncResponseProperties.Processing,
                Action = "Initializing",
            };
        }

        /// <summary>
        /// Start content manaing job
        /// </summary>
        /// <param name="args">Ontent manaing arguments</param>
        public virtual void StartJob(ContentManagingArgs args)
        {
            // Inside the job, Context.Job is the running job. Its messages are cleared so the
            // status shows only this run's progress.
            args.Job = Context.Job;
            args.Job.Status.Messages.Clear();

            CorePipeline.Run("ooyalaContentManaging", args);
        }
    }
}
