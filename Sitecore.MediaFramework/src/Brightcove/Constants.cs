namespace Sitecore.MediaFramework.Brightcove
{
  public static class Constants
  {
    /// <summary>
    /// The content search index of the Brightcove accounts' items.
    /// </summary>
    public const string IndexName = "mediaframework_brightcove_index";
  }
}
