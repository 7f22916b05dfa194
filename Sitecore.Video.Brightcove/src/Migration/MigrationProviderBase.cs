/*
 * Abstract base for migration providers. It declares the migration operations and, during provider
 * initialization, reads the Brightcove.Migration setting into EnableMigration.
 */
using System.Collections.Specialized;
using System.Configuration.Provider;
using Sitecore.Configuration;
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Migration
{
  public abstract class MigrationProviderBase : ProviderBase
  {
    public abstract void UpdateMigrateButtons();
    public abstract void MigrateVideoSource(Item rootitem, bool isDeep);
    public abstract void UpdateBrightcoveTabsSecurity(bool hideTab);
    
    public bool EnableMigration
    {
      get;
      protected set;
    }

    public override void Initialize(string name, NameValueCollection config)
    {
      base.Initialize(name, config);
      // Defaults to false when the setting is missing; afterwards only subclasses may change it.
      EnableMigration = Settings.GetBoolSetting("Brightcove.Migration", false);
    }
  }
}
