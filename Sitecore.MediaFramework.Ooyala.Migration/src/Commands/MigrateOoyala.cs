/*
 * Content editor command that runs an Ooyala content migration in a background job and shows its
 * progress in a modal dialog. Execute starts the job, and the job calls Run on this same command
 * instance, passing the original command context.
 */
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Jobs;
using Sitecore.MediaFramework.Ooyala.Migration;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Shell.Framework.Jobs;
using Sitecore.Text;
using Sitecore.Web;
using Version = Sitecore.Data.Version;

namespace Sitecore.MediaFramework.Ooyala.Migration.Commands
{
  using System.Threading;

  using Sitecore;

  public class MigrateOoyala : Command
  {
    public override void Execute(CommandContext context)
    {
      var options = new JobOptions("MigrateOoyala", "UI", Client.Site.Name, this, "Run", new object[] { context }) { Priority = ThreadPriority.Normal, ContextUser = Context.User, ClientLanguage = Context.Language, EnableSecurity = true };
      var job = JobManager.Start(options);


      // The dialog follows the running job through its handle.
      var longRunningCommandOptions = new LongRunningOptions(job.Handle.ToString()) { Title = "Migrate Ooyala content", Icon = GetIcon(context, string.Empty), Threshold = 200, Message = string.Empty };
      longRunningCommandOptions.ShowModal();
    }

    public void Run(CommandContext context)
    {
      if (context == null || context.Items.Length <= 0)
      {
        return;
      }

      var rootItem = context.Items[0];
      // Only the first selected item is the root; descendants are included only when the deep
      // parameter is exactly "true".
      MigrationManager.Instance.Migrate(rootItem, context.Parameters.Get("deep") == "true");
    }
  }
}
