namespace Sitecore.MediaFramework.Ooyala.Indexing.Entities
{
  using Sitecore.ContentSearch.SearchTypes;

  /// <summary>
  /// A label of the Ooyala index, with its Ooyala ID.
  /// </summary>
  public class LabelSearchResult : SearchResultItem
  {
    public string Id { get; set; }
  }
}
