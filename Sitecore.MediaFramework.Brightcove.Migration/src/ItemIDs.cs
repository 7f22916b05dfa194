/*
 * Keeps two rendering item IDs as static Sitecore ID values, parsed once on first use.
 */
namespace Sitecore.MediaFramework.Brightcove.Migration
{
  using Sitecore.Data;

  public static class ItemIDs
  {
    public static readonly ID OldRendering = new ID("{431045A1-3F48-418E-83C3-A992C6A1C675}");

    public static readonly ID NewRendering = new ID("{E393D906-954F-4442-A302-8029ED7A8EB0}");
  }
}
