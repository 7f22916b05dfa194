// Stand-in for the host's installer: a package's post-step, run once the package is installed, with
// the installer's output and the package's metadata.
using System.Collections.Specialized;

namespace Sitecore.Install.Framework
{
    public interface IPostStep
    {
        void Run(ITaskOutput output, NameValueCollection metaData);
    }

    /// <summary>Where a task writes to the installer's dialog.</summary>
    public interface ITaskOutput
    {
    }
}
