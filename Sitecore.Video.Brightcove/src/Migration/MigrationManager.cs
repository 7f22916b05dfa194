/*
 * Static front for the migration provider. The static constructor loads providers from the
 * "migrationManager" configuration through ProviderHelper before any member is used, and every
 * property and method then forwards to Provider.
 */
using Sitecore.Configuration;
using Sitecore.Data.Items;

namespace Sitecore.Video.Brightcove.Migration
{
  public class MigrationManager
  {
    private static MigrationProviderCollection providers;

    static MigrationManager()
    {
      Initialize();
    }

    /// <summary>
    /// The setter is public, so assigning it swaps the provider behind every forwarding member.
    /// </summary>
    public static MigrationProviderV1 Provider
    {
      get;
      set;
    }

    public static MigrationProviderCollection Providers
    {
      get
      {
        return providers;
      }
    }

    public static bool EnableMigration
    {
      get
      {
        return Provider.EnableMigration;
      }
    }

    public static string FromVresion
    {
      get
      {
        return Provider.FromVresion;
      }
    }

    public static string ToVresion
    {
      get
      {
        return Provider.ToVresion;
      }
    }

    private static void Initialize()
    {
      var manager = new ProviderHelper<MigrationProviderV1, MigrationProviderCollection>("migrationManager");
      providers = manager.Providers;
      // Provider is typed as MigrationProviderV1, so the forwarding members can reach its version
      // strings, which the abstract base lacks.
      Provider = manager.Provider;
    }

    public static void UpdateMigrateButtons()
    {
      Provider.UpdateMigrateButtons();
    }

    public static void MigrateVideoSource(Item item, bool isDeep)
    {
      Provider.MigrateVideoSource(item, isDeep);
    }

    public static void UpdateBrightcoveTabsSecurity(bool hideTab)
    {
      Provider.UpdateBrightcoveTabsSecurity(hideTab);
    }
  }
}
