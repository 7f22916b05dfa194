namespace Sitecore.MediaFramework.Brightcove.Migration
{
  using System;

  using Data.Items;

  /// <summary>
  /// Process-wide singleton; every job shares one static provider and its migrators.
  /// </summary>
  public class MigrationManager
  {
    /// <summary>
    /// The provider
    /// </summary>
    private static readonly MigrationProvider Provider = new MigrationProvider();

    private static readonly Lazy<MigrationManager> Lazy = new Lazy<MigrationManager>(() => new MigrationManager());

    private MigrationManager()
    {
    }

    public static MigrationManager Instance
    {
      get
      {
        return Lazy.Value;
      }
    }

    /// <summary>
    /// Migrates the item, and all its descendants when isDeep is set.
    /// </summary>
    public void Migrate(Item item, bool isDeep)
    {
      Provider.MigrateContent(item, isDeep);
    }
  }
}
