namespace Sitecore.MediaFramework.Ooyala
{
  public static class Constants
  {
    /// <summary>
    /// The content search index of the Ooyala accounts' items.
    /// </summary>
    public const string IndexName = "mediaframework_ooyala_index";
  }
}
