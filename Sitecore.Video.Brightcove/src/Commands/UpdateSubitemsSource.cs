/*
 * Shell command that migrates the first selected item to a newer video source format inside a
 * progress dialog, recursing into its children. Execute opens the dialog and hands the item to
 * Migrate as its callback, and QueryState hides the command whenever
 * MigrationManager.EnableMigration is off.
 */
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Shell.Applications.Dialogs.ProgressBoxes;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Video.Brightcove.Migration;

namespace Sitecore.Video.Brightcove.Commands
{
    internal class UpdateSubitemsSource: Command
  {
    public override void Execute(CommandContext context)
    {
      // Same dialog as UpdateSource, but applied to the selected item's subtree.
      ProgressBox.Execute(
        "Migration content format",
        Translate.Text(string.Format("Migration content format from version {0} to {1}", MigrationManager.FromVresion, MigrationManager.ToVresion)),
        GetIcon(context, string.Empty),
        Migrate,
        context.Items[0]);
    }

    /// <summary>
    /// items[0] is the item Execute passed to the dialog; the as cast yields null if it is not an
    /// Item.
    /// </summary>
    protected void Migrate(params object[] items)
    {
      // True also migrates the descendants of the item.
      MigrationManager.MigrateVideoSource(items[0] as Item, true);
    }

    public override CommandState QueryState(CommandContext context)
    {
      Assert.ArgumentNotNull(context, "context");
      // With migration enabled, the base Command decides the state.
      if (!MigrationManager.EnableMigration)
        return CommandState.Hidden;

      return base.QueryState(context);
    }
  }
}
