// Stand-in for the host's task context, which names the task that runs while it is open. The stand-in
// keeps no task list, so opening and closing one changes nothing.
using System;

namespace Sitecore.Tasks
{
    public class TaskContext : IDisposable
    {
        public TaskContext(string taskName)
        {
        }

        public void Dispose()
        {
        }
    }
}
