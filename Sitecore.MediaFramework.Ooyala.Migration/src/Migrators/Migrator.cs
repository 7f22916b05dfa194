/*
 * Rewrites HTML nodes that point at old Ooyala player pages into markup produced by the Media
 * Framework markup pipeline. Subclasses collect matching nodes with GenerateNodesList and call
 * MigrateNode on each one. MigrateNode parses the node's query string, finds the media item by its
 * embed code, builds the player properties, runs the pipeline and copies the resulting attributes
 * onto the node.
 */
using Sitecore.Data.Fields;

namespace Sitecore.MediaFramework.Ooyala.Migration.Migrators
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq.Expressions;
  using Sitecore.ContentSearch.SearchTypes;
  using Sitecore.ContentSearch.Linq.Utilities;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Integration.Common.Utils;
  using Sitecore.MediaFramework.Account;
  using Sitecore.MediaFramework.Indexing;
  using Sitecore.MediaFramework.Ooyala.Indexing.Entities;
  using Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup;
  using Sitecore.MediaFramework.Players;
  using Sitecore.Resources.Media;
  using HtmlAgilityPack;
  using LogHelper = Sitecore.MediaFramework.Diagnostics.LogHelper;

  public abstract class Migrator
  {
    protected Database database;
    protected Item mfRoot;
    public abstract void MigrateField(Field field);

    /// <summary>
    /// Runs at construction, so every migrator instance looks up master itself; mfRoot is null when
    /// the root item is not found.
    /// </summary>
    protected Migrator()
    {
      database = Database.GetDatabase("master");
      mfRoot = database.GetItem(MediaFramework.ItemIDs.MediaFrameworkRoot);
    }

    /// <summary>
    /// Depth-first, pre-order walk: addNodeFunc sees each node before its children, starting with
    /// the node passed in. Its boolean result is ignored, so it cannot prune the walk.
    /// </summary>
    protected virtual void GenerateNodesList(HtmlNode node, List<HtmlNode> nodes, Func<HtmlNode, List<HtmlNode>, bool> addNodeFunc)
    {
      addNodeFunc(node, nodes);
      if (!node.HasChildNodes)
      {
        return;
      }

      foreach (var childNode in node.ChildNodes)
      {
        GenerateNodesList(childNode, nodes, addNodeFunc);
      }
    }

    protected virtual void MigrateNode(HtmlNode node, MarkupType type, HtmlDocument doc)
    {
      var uriAttribute = node.Attributes[type == MarkupType.Link ? "href" : "src"];
      string[] uriParts;
      // The URL must split on '?' into exactly two parts; otherwise the node is logged and left
      // unchanged.
      if (uriAttribute == null || String.IsNullOrEmpty(uriAttribute.Value) || (uriParts = uriAttribute.Value.Split('?')).Length != 2)
      {
        LogHelper.Error("Ooyala Migration is failed. Migration parameters are not defined", this, null);
        return;
      }

      // Example: "embedCode%253dabc%2526Width%253d640" becomes "embedCode%3dabc%26Width%3d640",
      // UrlDecode turns that into "embedCode=abc&Width=640", and parsing gives embedCode=abc and
      // Width=640.
      var query = RestSharp.Contrib.HttpUtility.UrlDecode(uriParts[1].Replace("%2526", "%26").Replace("%253d", "%3d"));
      var queryValues = RestSharp.Contrib.HttpUtility.ParseQueryString(query);

      Item mediaItem;
      Item accountItem;
      // The account is found from the media item; if either lookup fails, the node stays as it
      // was.
      if ((mediaItem = FindMediaItem(queryValues)) == null || (accountItem = AccountManager.GetAccountItemForDescendant(mediaItem)) == null)
      {
        LogHelper.Error("Ooyala Migration is failed. Media Item or Account Item cannot be found ", this, null);
        return;
      }

      try
      {
        var playerProperties = GetPlayerProperties(mediaItem, accountItem, queryValues);

        var args = new MediaGenerateMarkupArgs
                     {
                       AccountItem = accountItem,
                       MarkupType = type,
                       ProcessorItem = mediaItem,
                       Properties = playerProperties
                     };
        MediaGenerateMarkupPipeline.Run(args);
        var newHtml = new HtmlDocument();
        newHtml.LoadHtml(args.Result.Html);

        // Only attributes change: the node keeps its tag and children and takes every attribute of
        // the generated markup's first node.
        node.Attributes.RemoveAll();

        foreach (var attribute in newHtml.DocumentNode.FirstChild.Attributes)
        {
          node.Attributes.Add(attribute);
        }

        // A job is present when this runs under the migrate command; Processed then counts
        // migrated nodes across all items.
        var job = Context.Job;
        if (job != null)
        {
          job.Status.Processed++;
          job.Status.Messages.Add($"Status: Migration is Running for the Media Item '{mediaItem.Name}'. Processed: {job.Status.Processed}.");
        }
      }
      catch (System.Exception exp)
      {
        LogHelper.Error("Ooyala migration failed.", this, exp);
      }
    }

    protected virtual Item FindMediaItem(NameValueCollection properties)
    {
      Item item = null;

      var embed = properties.Get(Constants.StringValues.Video.EmbedCode);

      if (string.IsNullOrEmpty(embed))
      {
        LogHelper.Warn("Media item cannot be found. Embed media is not defined", this);
        return item;
      }

      // The content database is preferred over the context database, and every search is scoped
      // below its accounts root.
      var accountsRoot = AccountManager.GetAccountsRoot(Sitecore.Context.ContentDatabase ?? Context.Database);

      // GetSearchResult returns null both on no match and on a search error; either way the
      // Sitecore query below is tried.
      var searchResult = GetSearchResult<AssetSearchResult>(
          Sitecore.MediaFramework.Ooyala.Constants.IndexName,
          accountsRoot,
          i => (i.TemplateId == TemplateIDs.Video || i.TemplateId == TemplateIDs.Channel) && i.EmbedCode == embed);

      if (searchResult != null)
      {
        return searchResult.GetItem();
      }

      item = accountsRoot.Axes.SelectSingleItem(string.Format(".//*[(@@templateid='{0}' or @@templateid='{1}') and @EmbedCode='{2}']", TemplateIDs.Video, TemplateIDs.Channel, embed));
      if (item == null)
      {
        LogHelper.Warn($"Media item with embedcode = '{embed}' cannot be found", this);
      }

      return item;
    }

    /// <summary>
    /// Width and Height come from the query string, each falling back to the default player size.
    /// </summary>
    protected virtual PlayerProperties GetPlayerProperties(Item mediaItem, Item account, NameValueCollection properties)
    {
      return new PlayerProperties
               {
                 Template = mediaItem.TemplateID,
                 Height = GetSizeParameters(properties, Constants.Names.RenderingsParameters.Height, MediaFrameworkContext.DefaultPlayerSize.Height),
                 Width = GetSizeParameters(properties, Constants.Names.RenderingsParameters.Width, MediaFrameworkContext.DefaultPlayerSize.Width),
                 ItemId = mediaItem.ID,
                 PlayerId = GetPlayerId(mediaItem)
               };
    }

    protected virtual TSearchResult GetSearchResult<TSearchResult>(string indexName, Item accountItem, Expression<Func<TSearchResult, bool>> selector) where TSearchResult : SearchResultItem, new()
    {
      try
      {
        Expression<Func<TSearchResult, bool>> ancestorFilter = ContentSearchUtil.GetAncestorFilter<TSearchResult>(accountItem, null);

        // The selector is AND-ed with an ancestor filter, so only descendants of accountItem can
        // match.
        return ContentSearchUtil.FindOne(indexName, ancestorFilter.And(selector));
      }
      catch (System.Exception)
      {
        LogHelper.Warn("Search Media item is failed. Please, try to rebuild the MediaFramework index", this);
        return null;
      }
    }

    protected virtual ID GetPlayerId(Item mediaItem)
    {
      var playerField = (ReferenceField)mediaItem.Fields[FieldIDs.MediaElement.Player];

      var playerItem = playerField.TargetItem;
      if (playerItem == null)
      {
        // MigrateNode catches this, logs it and skips the node.
        throw new MediaFramework.Exceptions.MediaFrameworkException("Player cannot be fould.");
      }
      return playerItem.ID;
    }

    protected virtual int GetSizeParameters(NameValueCollection properties, string key, int defaultValue)
    {
      int sizeValue;
      // Example: Width=640 gives 640, while a missing key or a value such as "640px" logs a
      // warning and returns defaultValue.
      if (int.TryParse(properties.Get(key), out sizeValue))
      {
        return sizeValue;
      }

      LogHelper.Warn($"Property {key} is not defined. Default value is used: {defaultValue}", this);
      return defaultValue;
    }
  }
}
