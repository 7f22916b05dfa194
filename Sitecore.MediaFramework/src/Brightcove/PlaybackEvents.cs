namespace Sitecore.MediaFramework.Brightcove
{
  /// <summary>
  /// The events that a Brightcove player reports.
  /// </summary>
  public enum PlaybackEvents
  {
    PlaybackStarted,
    PlaybackCompleted,
    VideoProgress,
    Error
  }
}
