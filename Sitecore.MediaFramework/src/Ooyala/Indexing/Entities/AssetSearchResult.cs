namespace Sitecore.MediaFramework.Ooyala.Indexing.Entities
{
  using Sitecore.ContentSearch.SearchTypes;

  /// <summary>
  /// A video or channel of the Ooyala index, with its embed code.
  /// </summary>
  public class AssetSearchResult : SearchResultItem
  {
    public string EmbedCode { get; set; }
  }
}
