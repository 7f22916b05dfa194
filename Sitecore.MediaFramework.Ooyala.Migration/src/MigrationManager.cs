/*
 * Lazily created single entry point that forwards every migration request to one static
 * MigrationProvider shared by all callers.
 */
using System;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.MediaFramework.Ooyala;
using Sitecore.MediaFramework.Ooyala.Migration;
using Sitecore.MediaFramework.Ooyala.Migration.Migrators;

namespace Sitecore.MediaFramework.Ooyala.Migration
{
  public class MigrationManager
  {
    private static MigrationProvider provider = new MigrationProvider();

    /// <summary>
    /// Lazy&lt;T&gt; in its default mode builds the instance once, even under concurrent first
    /// access.
    /// </summary>
    private static readonly Lazy<MigrationManager> lazy =
        new Lazy<MigrationManager>(() => new MigrationManager());

    public static MigrationManager Instance { get { return lazy.Value; } }

    private MigrationManager()
    {
    }

    public void Migrate(Item item, bool isDeep)
    {
      provider.MigrateContent(item, isDeep);
    }
  }
}
