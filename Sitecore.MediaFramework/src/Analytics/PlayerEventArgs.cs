namespace Sitecore.MediaFramework.Analytics
{
  using Sitecore.Data.Items;
  using Sitecore.Pipelines;

  /// <summary>
  /// A player event: the event's name and the media item that the player shows, with its account.
  /// </summary>
  public class PlayerEventArgs : PipelineArgs
  {
    public string EventName { get; set; }

    public Item MediaItem { get; set; }

    public Item AccountItem { get; set; }
  }
}
