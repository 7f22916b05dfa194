namespace Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup
{
  /// <summary>
  /// The kind of player markup: the embedded player, or a link that opens it.
  /// </summary>
  public enum MarkupType
  {
    Default,
    Link
  }
}
