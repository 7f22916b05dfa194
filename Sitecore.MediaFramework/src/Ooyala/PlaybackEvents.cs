namespace Sitecore.MediaFramework.Ooyala
{
  /// <summary>
  /// The events that an Ooyala player reports.
  /// </summary>
  public enum PlaybackEvents
  {
    Start,
    Finish,
    TimeChanged,
    Error
  }
}
