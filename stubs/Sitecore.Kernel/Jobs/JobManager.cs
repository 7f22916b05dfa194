// Stand-in for the host's background jobs: JobManager.Start queues the job, which starts a moment later
// (after Start has returned) on its own thread, running the named method of an object in the context that
// the options give (site, user, language), with Context.Job set to the job, whose status (state, processed
// count, messages) the caller can follow by its handle, or by its name until its AfterLife has passed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sitecore.Configuration;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Security.Accounts;

namespace Sitecore.Jobs
{
    public class JobOptions
    {
        public JobOptions(string jobName, string category, string siteName, object obj, string methodName)
            : this(jobName, category, siteName, obj, methodName, new object[0])
        {
        }

        public JobOptions(string jobName, string category, string siteName, object obj, string methodName, object[] parameters)
        {
            JobName = jobName;
            SiteName = siteName;
            Object = obj;
            MethodName = methodName;
            Parameters = parameters;
            Priority = ThreadPriority.Normal;
            AfterLife = TimeSpan.FromMinutes(1);
        }

        public string JobName { get; private set; }

        public string SiteName { get; private set; }

        public object Object { get; private set; }

        public string MethodName { get; private set; }

        public object[] Parameters { get; private set; }

        public ThreadPriority Priority { get; set; }

        public User ContextUser { get; set; }

        public Language ClientLanguage { get; set; }

        public bool EnableSecurity { get; set; }

        /// <summary>How long a finished job can still be found by its name; GetJobs lists every job it started.</summary>
        public TimeSpan AfterLife { get; set; }
    }

    public enum JobState
    {
        Queued,
        Running,
        Finished
    }

    public class JobStatus
    {
        internal JobStatus()
        {
            Messages = new List<string>();
        }

        public JobState State { get; internal set; }

        public bool Failed { get; set; }

        public long Processed { get; set; }

        public List<string> Messages { get; private set; }
    }

    public class Job
    {
        internal Job(JobOptions options)
        {
            Options = options;
            Handle = new Handle();
            Status = new JobStatus();
        }

        public string Name
        {
            get { return Options.JobName; }
        }

        public JobOptions Options { get; private set; }

        public Handle Handle { get; private set; }

        public JobStatus Status { get; private set; }

        public bool IsDone
        {
            get { return Status.State == JobState.Finished; }
        }

        internal DateTime FinishedAt { get; private set; }

        internal void Run()
        {
            Thread.Sleep(100);
            Status.State = JobState.Running;
            if (!string.IsNullOrEmpty(Options.SiteName))
                Context.SetActiveSite(Options.SiteName);
            Context.User = Options.ContextUser;
            Context.Language = Options.ClientLanguage;
            Context.IsBackgroundThread = true;
            Context.Job = this;
            try
            {
                Factory.Invoke(Options.Object, Options.MethodName, Options.Parameters);
            }
            catch (Exception e)
            {
                Status.Failed = true;
                Status.Messages.Add(e.Message);
                Log.Error("Job " + Name + " failed", e, this);
            }
            finally
            {
                FinishedAt = DateTime.UtcNow;
                Status.State = JobState.Finished;
            }
        }
    }

    public static class JobManager
    {
        private static readonly List<Job> Jobs = new List<Job>();

        public static Job Start(JobOptions options)
        {
            var job = new Job(options);
            lock (Jobs)
                Jobs.Add(job);
            new Thread(job.Run) { Priority = options.Priority, IsBackground = true, Name = options.JobName }.Start();
            return job;
        }

        public static Job GetJob(Handle handle)
        {
            return GetJobs().FirstOrDefault(job => job.Handle.Equals(handle));
        }

        /// <summary>The last job of that name, unless it finished longer than its AfterLife ago.</summary>
        public static Job GetJob(string jobName)
        {
            Job job = GetJobs().LastOrDefault(j => j.Name == jobName);
            return job == null || (job.IsDone && DateTime.UtcNow - job.FinishedAt > job.Options.AfterLife) ? null : job;
        }

        /// <summary>The jobs started in this process, oldest first.</summary>
        public static Job[] GetJobs()
        {
            lock (Jobs)
                return Jobs.ToArray();
        }
    }
}
