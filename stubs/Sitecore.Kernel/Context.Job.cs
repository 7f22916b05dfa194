// Stand-in for the host's per-thread context (continued): the background job that runs on the thread.
using Sitecore.Jobs;

namespace Sitecore
{
    public static partial class Context
    {
        [System.ThreadStatic] private static Job job;

        public static Job Job
        {
            get { return job; }
            set { job = value; }
        }
    }
}
