// Stand-in for the host's shell (continued): before it exits, it waits for the background jobs that the
// verb started and prints their state and messages.
using System;
using System.Threading;
using Sitecore.Jobs;

namespace Host
{
    public static partial class Program
    {
        private static void WaitForJobs()
        {
            foreach (Job job in JobManager.GetJobs())
            {
                while (!job.IsDone)
                    Thread.Sleep(50);
                Console.WriteLine("job: {0} {1}{2}, processed {3}", job.Name, job.Status.State, job.Status.Failed ? " (failed)" : string.Empty, job.Status.Processed);
                job.Status.Messages.ForEach(message => Console.WriteLine("  " + message));
            }
        }
    }
}
