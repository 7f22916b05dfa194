namespace Sitecore.MediaFramework.Brightcove
{
  using Sitecore.ContentSearch.SearchTypes;

  /// <summary>
  /// An item of the Brightcove index: a video, playlist or player with its Brightcove ID.
  /// </summary>
  public class SearchResult : SearchResultItem
  {
    public string Id { get; set; }
  }
}
