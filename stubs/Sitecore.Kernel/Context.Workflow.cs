// Stand-in for the host's context (continued): the workflow context through which the content editor adds items.
using Sitecore.Workflows;

namespace Sitecore
{
    public static partial class Context
    {
        public static WorkflowContext Workflow
        {
            get { return new WorkflowContext(); }
        }
    }
}
