/*
 * Initialize-pipeline step: refreshes the migrate-button tooltips, then applies the tab read rules
 * with EnableMigration passed as the hide flag.
 */
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Migration;

namespace Sitecore.Video.Brightcove.Pipelines.Initialize
{
  public class InitializeMigrationProcess
  {
    public virtual void Process(PipelineArgs args)
    {
      MigrationManager.UpdateMigrateButtons();
      MigrationManager.UpdateBrightcoveTabsSecurity(MigrationManager.EnableMigration);
    }
  }
}
