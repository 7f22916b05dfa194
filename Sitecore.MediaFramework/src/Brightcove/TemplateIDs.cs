namespace Sitecore.MediaFramework.Brightcove
{
  using Sitecore.Data;

  /// <summary>
  /// The templates of Brightcove accounts and their media (/sitecore/templates/Media Framework/Brightcove).
  /// </summary>
  public static class TemplateIDs
  {
    public static readonly ID Account = new ID("{3FE10002-0000-4000-8000-000000000001}");

    public static readonly ID Video = new ID("{3FE10002-0000-4000-8000-000000000002}");

    public static readonly ID Playlist = new ID("{3FE10002-0000-4000-8000-000000000003}");

    public static readonly ID Player = new ID("{3FE10002-0000-4000-8000-000000000004}");
  }
}
