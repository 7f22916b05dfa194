// Stand-in for the host's progress box: the method runs with its parameters as a background job in the
// caller's context (site, user, language), and the progress dialog of the job is shown while it runs.
using Sitecore.Jobs;
using Sitecore.Shell.Framework.Jobs;

namespace Sitecore.Shell.Applications.Dialogs.ProgressBoxes
{
    public delegate void ProgressBoxMethod(params object[] parameters);

    public static class ProgressBox
    {
        public static void Execute(string jobName, string title, string icon, ProgressBoxMethod method, params object[] parameters)
        {
            var options = new JobOptions(jobName, "ProgressBox", Context.Site == null ? null : Context.Site.Name, method, "Invoke", new object[] { parameters })
            {
                ContextUser = Context.User,
                ClientLanguage = Context.Language
            };
            Job job = JobManager.Start(options);
            new LongRunningOptions(job.Handle.ToString()) { Title = title, Icon = icon, Threshold = 200 }.ShowModal();
        }
    }
}
