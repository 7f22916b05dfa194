/*
 * Provider collection typed to MigrationProviderV1, as filled by MigrationManager.
 */
using Sitecore.Video.Brightcove.Common.Providers;

namespace Sitecore.Video.Brightcove.Migration
{
  public class MigrationProviderCollection : ProviderCollection<MigrationProviderV1>
  {
  }
}
