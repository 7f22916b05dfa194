/*
 * Runs Brightcove content migration as a background job and shows a modal progress window bound to
 * that job's handle. Execute starts the job, and the job then calls Run on this same instance with
 * the original command context. Run hands the first selected item and the "deep" flag to the
 * migration manager.
 */
namespace Sitecore.MediaFramework.Brightcove.Migration.Commands
{
  using System.Threading;

  using Jobs;
  using Shell.Framework.Commands;
  using Shell.Framework.Jobs;

  public class MigrateBrightcove : Command
  {
    public override void Execute(CommandContext context)
    {
      // The job finds its work by the method name "Run" and passes the context as the only
      // argument, so renaming Run or changing its signature breaks the job. The caller's user and
      // language are carried into the job, with security enabled.
      JobOptions jobOptions = new JobOptions("MigrateBrightcove", "UI", Sitecore.Client.Site.Name, this, "Run", new object[] { context })
      {
        Priority = ThreadPriority.Normal,
        ContextUser = Sitecore.Context.User,
        ClientLanguage = Sitecore.Context.Language,
        EnableSecurity = true
      };
      var job = JobManager.Start(jobOptions);
      // The job handle string is what ties the modal progress window to this job's status.
      var longRunningStatus = new LongRunningOptions(job.Handle.ToString())
        {
          Title = "Migrate Brightcove content",
          Icon = GetIcon(context, string.Empty),
          Threshold = 200,
          Message = string.Empty
        };
      longRunningStatus.ShowModal();
    }

    public virtual void Run(CommandContext context)
    {
      // With no context or no selected item, the job ends without doing any work.
      if (context == null || context.Items.Length <= 0)
      {
        return;
      }

      var commandParameters = context.Parameters;
      var parameterDeep = commandParameters.Get("deep");
      // Only the exact lowercase string "true" turns on deep migration; "True", "1" or a missing
      // parameter all give false.
      var isDeep = (parameterDeep == "true");

      // Only the first selected item is migrated, and any other selected items are ignored.
      var item = context.Items[0];
      MigrationManager.Instance.Migrate(item, isDeep);
    }
  }
}
