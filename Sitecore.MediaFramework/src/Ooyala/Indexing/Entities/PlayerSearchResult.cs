namespace Sitecore.MediaFramework.Ooyala.Indexing.Entities
{
  using Sitecore.ContentSearch.SearchTypes;

  /// <summary>
  /// A player of the Ooyala index, with its Ooyala ID.
  /// </summary>
  public class PlayerSearchResult : SearchResultItem
  {
    public string Id { get; set; }
  }
}
