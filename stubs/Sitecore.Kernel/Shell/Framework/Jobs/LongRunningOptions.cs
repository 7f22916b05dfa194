// Stand-in for the host's progress dialog of a background job: ShowModal opens the dialog (recorded in
// the client response) when the job, found by its handle, has not finished within Threshold ms.
using System.Threading;
using Sitecore.Jobs;
using Sitecore.Text;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.Shell.Framework.Jobs
{
    public class LongRunningOptions
    {
        public LongRunningOptions(string handle)
        {
            Handle = handle;
        }

        public string Handle { get; private set; }

        public string Title { get; set; }

        public string Icon { get; set; }

        public string Message { get; set; }

        public int Threshold { get; set; }

        public void ShowModal()
        {
            Job job = JobManager.GetJob(Sitecore.Handle.Parse(Handle));
            for (int waited = 0; job != null && !job.IsDone && waited < Threshold; waited += 10)
                Thread.Sleep(10);
            if (job != null && job.IsDone)
                return;
            var url = new UrlString("/sitecore/shell/default.aspx");
            url["xmlcontrol"] = "LongRunningOperation";
            url["handle"] = Handle;
            url["title"] = Title;
            SheerResponse.ShowModalDialog(url.ToString());
        }
    }
}
