/*
 * Answers video, playlist and tag queries from a Lucene index through scSearchContrib's
 * QueryRunner. Every query targets the master database in the current context language. The index
 * name is read from the Brightcove.Search.Index.Name setting on each access. Counts are the size
 * of the full result list that GetItems returns.
 */
namespace Sitecore.Video.Brightcove.Search
{
  using System.Collections.Generic;

  using Sitecore.Configuration;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Video.Brightcove.Entities.Items;

  using scSearchContrib.Searcher;
  using scSearchContrib.Searcher.Parameters;
  using scSearchContrib.Searcher.Utilities;

  public class VideoSearchProvider : VideoSearchProviderBase
  {
    #region Public methods

    public override int GetVideoCount(AccountItem accountItem)
    {
      // Counts items of the Video template located under the account's video library.
      return this.GetItems(BrightcoveTemplates.Video.ID.ToString(), accountItem.VideoLib.ID.ToString(), string.Empty).Count;
    }

    public override int GetPlaylistCount(AccountItem accountItem)
    {
      // Counts items of the Playlist template located under the account's playlist library.
      return this.GetItems(BrightcoveTemplates.Playlist.ID.ToString(), accountItem.PlaylistLib.ID.ToString(), string.Empty).Count;
    }

    public override List<SkinnyItem> GetTagItems(string locationIds, string tag)
    {
      // Finds Tag-template items under the given locations whose _name field equals the tag, so a
      // tag is matched by its item name.
      var param = new FieldSearchParam()
                    {
                      Database = "master", 
                      Language = Context.Language.ToString(), 
                      TemplateIds = BrightcoveTemplates.Tag.ID.ToString(),
                      LocationIds = locationIds,
                      FieldName = "_name",
                      FieldValue = tag,
                    };

      // The runner is disposed after each query; the list it returns is already built at that
      // point.
      using (var queryRunner = new QueryRunner(this.IndexName))
      {
        return queryRunner.GetItems(param);
      }
    }

    public override List<SkinnyItem> GetItems(string templateIds, string locationIds, string fullTextQuery)
    {
      var param = new SearchParam
      {
        Database = "master",
        Language = Context.Language.ToString(),
        TemplateIds = templateIds,
        LocationIds = locationIds,
        FullTextQuery = fullTextQuery
      };

      using (var queryRunner = new QueryRunner(this.IndexName))
      {
        return queryRunner.GetItems(param);
      }
    }

    public override List<SkinnyItem> GetItemsByTemplateIds(string templateIds)
    {
      var param = new SearchParam
                    {
                      Database = "master",
                      Language = Context.Language.ToString(),
                      TemplateIds = templateIds,
                      LocationIds = string.Empty,
                      FullTextQuery = string.Empty
                    };

      using (var queryRunner = new QueryRunner(this.IndexName))
      {
        return queryRunner.GetItems(param);
      }
    }

    #endregion

    protected virtual string IndexName
    {
      get
      {
        // Read on every query rather than stored on the provider.
        return Settings.GetSetting("Brightcove.Search.Index.Name");
      }
    }

    public override List<Item> GetItemListFromInformationCollection(List<SkinnyItem> skinnyItems)
    {
      // Turns search hits back into full items through scSearchContrib's SearchHelper.
      return SearchHelper.GetItemListFromInformationCollection(skinnyItems);
    }
  }
}
