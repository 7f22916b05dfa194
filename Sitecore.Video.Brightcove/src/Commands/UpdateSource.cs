/*
 * Content editor command that migrates the video source format of the first selected item inside a
 * progress box. It hides itself whenever MigrationManager.EnableMigration is false.
 */
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Shell.Applications.Dialogs.ProgressBoxes;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Video.Brightcove.Migration;

namespace Sitecore.Video.Brightcove.Commands
{
    public class UpdateSource: Command
  {
    public override void Execute(CommandContext context)
    {
      // Only context.Items[0] is passed on, and Migrate receives it as items[0].
      ProgressBox.Execute(
        "Migration content format",
        Translate.Text(string.Format("Migration content format from version {0} to {1}", MigrationManager.FromVresion, MigrationManager.ToVresion)),
        GetIcon(context, string.Empty),
        Migrate,
        context.Items[0]);
    }

    protected void Migrate(params object[] items)
    {
      MigrationManager.MigrateVideoSource(items[0] as Item, false);
    }

    public override CommandState QueryState(CommandContext context)
    {
      Assert.ArgumentNotNull(context, "context");
      // Checked before the base state, so the command stays hidden whatever is selected.
      if (!MigrationManager.EnableMigration)
        return CommandState.Hidden;

      return base.QueryState(context);
    }
  }
}
