namespace Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup
{
  using Sitecore.Data.Items;
  using Sitecore.MediaFramework.Players;
  using Sitecore.Pipelines;

  public class MediaGenerateMarkupArgs : PipelineArgs
  {
    public MediaGenerateMarkupArgs()
    {
      this.Result = new MediaGenerateMarkupResult();
    }

    public Item AccountItem { get; set; }

    /// <summary>
    /// The media item (video, playlist, channel) that the player shows.
    /// </summary>
    public Item MediaItem { get; set; }

    /// <summary>
    /// The item that the markup is made for: the media item under its other name.
    /// </summary>
    public Item ProcessorItem
    {
      get { return this.MediaItem; }
      set { this.MediaItem = value; }
    }

    public MarkupType MarkupType { get; set; }

    public PlayerProperties Properties { get; set; }

    public MediaGenerateMarkupResult Result { get; private set; }
  }

  public class MediaGenerateMarkupResult
  {
    public string Html { get; set; }
  }
}
