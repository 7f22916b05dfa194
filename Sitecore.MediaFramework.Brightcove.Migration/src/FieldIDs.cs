/*
 * Holds the field IDs of player items as ready-made Sitecore ID values, parsed once when the class
 * is first used.
 */
namespace Sitecore.MediaFramework.Brightcove.Migration
{
  using Sitecore.Data;

  public static class FieldIDs
  {
    public static class Player
    {
      public static readonly ID Width = new ID("{8F825A91-8E08-4241-9364-CC3AB9E9B03A}");

      public static readonly ID Height = new ID("{92C5013B-336F-49C3-939F-880E146F0783}");

      public static readonly ID PlayerId = new ID("{D6A9049D-E39E-4040-A608-AA54271F65B6}");
    }
  }
}
