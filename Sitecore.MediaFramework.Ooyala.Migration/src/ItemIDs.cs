/*
 * Fixed IDs of the old and new rendering items used by the migration.
 */
using Sitecore.Data;

namespace Sitecore.MediaFramework.Ooyala.Migration
{
  public static class ItemIDs
  {
    public static readonly ID OldRendering = new ID("{3566D48A-EC0C-491C-A36F-A210A5C48D75}");
    public static readonly ID NewRendering = new ID("{E393D906-954F-4442-A302-8029ED7A8EB0}");
  }
}
