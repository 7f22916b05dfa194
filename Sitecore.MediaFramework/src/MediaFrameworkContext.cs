namespace Sitecore.MediaFramework
{
  using System.Drawing;

  using Sitecore.Configuration;

  /// <summary>
  /// Settings that every service's players share.
  /// </summary>
  public static class MediaFrameworkContext
  {
    /// <summary>
    /// The size of a player whose markup or rendering gives none.
    /// </summary>
    public static Size DefaultPlayerSize
    {
      get
      {
        return new Size(
          Settings.GetIntSetting("MediaFramework.DefaultPlayerSize.Width", 640),
          Settings.GetIntSetting("MediaFramework.DefaultPlayerSize.Height", 360));
      }
    }
  }
}
