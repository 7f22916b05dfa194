/*
 * Declares the search operations that VideoSearchManager forwards to. It derives from ProviderBase
 * so that implementations can be registered and named in a provider collection. Implementations
 * return lightweight SkinnyItem hits and convert them to full items on request.
 */
namespace Sitecore.Video.Brightcove.Search
{
  using System.Collections.Generic;
  using System.Configuration.Provider;

  using Sitecore.Data.Items;
  using Sitecore.Video.Brightcove.Entities.Items;

  using scSearchContrib.Searcher;

  public abstract class VideoSearchProviderBase : ProviderBase
  {
    public abstract int GetVideoCount(AccountItem accountItem);

    public abstract int GetPlaylistCount(AccountItem accountItem);

    public abstract List<SkinnyItem> GetTagItems(string locationIds, string tag);

    public abstract List<SkinnyItem> GetItems(string templateIds, string locationIds, string fullTextQuery);

    public abstract List<SkinnyItem> GetItemsByTemplateIds(string templateIds);

    public abstract List<Item> GetItemListFromInformationCollection(List<SkinnyItem> skinnyItems);
  }
}
