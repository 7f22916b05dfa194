/*
 * Acts as a static entry point to video search and forwards each call to the default
 * VideoSearchProviderBase instance. The provider and its collection are resolved through
 * Sitecore's ProviderHelper under the name videoSearchManager, so the search implementation is
 * chosen by configuration rather than here.
 */
namespace Sitecore.Video.Brightcove.Search
{
  using System.Collections.Generic;
  using Sitecore.Configuration;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;

  public class VideoSearchManager
  {
    /// <summary>
    /// Created once as a static field and shared by every call.
    /// </summary>
    private static readonly ProviderHelper<VideoSearchProviderBase, VideoSearchProviderCollection> Helper = new ProviderHelper<VideoSearchProviderBase, VideoSearchProviderCollection>("videoSearchManager");

    /// <summary>
    /// Each static method below goes through this default provider, not through the Providers
    /// collection.
    /// </summary>
    public static VideoSearchProviderBase Provider
    {
      get
      {
        return Helper.Provider;
      }
    }

    public static VideoSearchProviderCollection Providers
    {
      get
      {
        return Helper.Providers;
      }
    }

    public static int GetPlaylistCount(AccountItem accountItem)
    {
      return Provider.GetPlaylistCount(accountItem);
    }

    public static int GetVideoCount(AccountItem accountItem)
    {
      return Provider.GetVideoCount(accountItem);
    }

    public static List<scSearchContrib.Searcher.SkinnyItem> GetTagItems(string locationIds, string tag)
    {
      return Provider.GetTagItems(locationIds, tag);
    }

    public static List<scSearchContrib.Searcher.SkinnyItem> GetItems(string templateIds, string locationIds, string fullTextQuery)
    {
      return Provider.GetItems(templateIds, locationIds, fullTextQuery);
    }

    public static List<scSearchContrib.Searcher.SkinnyItem> GetItemsByTemplateIDs(string templateIds)
    {
      return Provider.GetItemsByTemplateIds(templateIds);
    }

    public static List<Sitecore.Data.Items.Item> GetItemListFromInformationCollection(List<scSearchContrib.Searcher.SkinnyItem> skinnyItems)
    {
      return Provider.GetItemListFromInformationCollection(skinnyItems);
    }
  }
}
