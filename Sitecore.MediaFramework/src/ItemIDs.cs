namespace Sitecore.MediaFramework
{
  using Sitecore.Data;

  /// <summary>
  /// The media framework's own items.
  /// </summary>
  public static class ItemIDs
  {
    /// <summary>
    /// /sitecore/media library/Media Framework
    /// </summary>
    public static readonly ID MediaFrameworkRoot = new ID("{3FE10000-0000-4000-8000-000000000001}");

    /// <summary>
    /// The accounts of all services, each directly below it.
    /// </summary>
    public static readonly ID AccountsRoot = new ID("{3FE10000-0000-4000-8000-000000000002}");
  }
}
