namespace Sitecore.MediaFramework.Brightcove.Migration.Migrators
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq;
  using System.Linq.Expressions;

  using HtmlAgilityPack;

  using Integration.Common.Extensions;
  using Integration.Common.Utils;

  using Jobs;

  using RestSharp.Contrib;

  using Sitecore.Collections;
  using Sitecore.ContentSearch.Linq.Utilities;
  using Sitecore.Data;
  using Sitecore.Data.Fields;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;

  using Sitecore.MediaFramework.Account;
  using Sitecore.MediaFramework.Brightcove.Migration;

  using Sitecore.MediaFramework.Exceptions;
  using Sitecore.MediaFramework.Media;
  using Sitecore.MediaFramework.Media.Configuration;
  using Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup;
  using Sitecore.MediaFramework.Players;

  using Sitecore.MediaFramework.Diagnostics;

  using Constants = Constants;

  /// <summary>
  /// Base class for field migrators; resolves old embed parameters to new media items and players.
  /// </summary>
  public abstract class Migrator
  {
    /// <summary>
    /// The database
    /// </summary>
    protected Database database;

    /// <summary>
    /// The media framework root item.
    /// </summary>
    protected Item mfRoot;

    /// <summary>
    /// Initializes a new instance of the <see cref="Migrator"/> class.
    /// </summary>
    protected Migrator()
    {
      // Always the master database, whatever the context database is.
      this.database = Database.GetDatabase("master");
      this.mfRoot = this.database.GetItem(MediaFramework.ItemIDs.MediaFrameworkRoot);
    }

    /// <summary>
    /// Migrates the specified field.
    /// </summary>
    /// <param name="field">The field.</param>
    public abstract void MigrateField(Field field);

    /// <summary>
    /// Gets nodes wich are then can be processed
    /// </summary>
    /// <param name="node"></param>
    /// <param name="nodes"></param>
    /// <param name="addNodeFunc">For processing purposes only.</param>
    protected virtual void GenerateNodesList(HtmlNode node, List<HtmlNode> nodes, Func<HtmlNode, List<HtmlNode>, bool> addNodeFunc)
    {
      // The callback decides whether to collect this node; children are always visited after it.
      addNodeFunc(node, nodes);

      if (!node.HasChildNodes)
      {
        return;
      }

      foreach (var childNode in node.ChildNodes)
      {
        try
        {
          // A failing subtree is logged and skipped so its siblings are still collected.
          this.GenerateNodesList(childNode, nodes, addNodeFunc);
        }
        catch (Exception ex)
        {
          LogHelper.Error("Item migrating process failed.", this, ex);
        }
      }
    }

    /// <summary>
    /// The migrate node.
    /// </summary>
    /// <param name="node">
    /// The node.
    /// </param>
    /// <param name="type">
    /// The type.
    /// </param>
    /// <param name="doc">
    /// The html document.
    /// </param>
    protected virtual void MigrateNode(HtmlNode node, MarkupType type, HtmlDocument doc)
    {
      try
      {
        // Links take their parameters from href, embeds from src.
        var uriAttribute = node.Attributes[type == MarkupType.Link ? "href" : Constants.StringValues.Video.Src];
        if (uriAttribute == null || string.IsNullOrEmpty(uriAttribute.Value))
        {
          LogHelper.Error("Brightcove Migration is failed. Migration parameters are not defined", this);
          return;
        }

        string[] uriParts = uriAttribute.Value.Split('?');
        // Exactly one '?' is required; a URL with none or with several is skipped.
        if (uriParts.Length != 2)
        {
          LogHelper.Error("Brightcove Migration is failed. Migration parameters are not defined", this);
          return;
        }

        // The embed code arrives double-encoded, so "%2526" and "%253d" are reduced to "%26" and
        // "%3d" before the single URL decode; for example "a%253d1" becomes "a=1".
        var embedCode =
          HttpUtility.UrlDecode(
            uriParts[1].Replace("embedCode=", string.Empty)
              .Replace("\n", string.Empty)
              .Replace("%2526", "%26")
              .Replace("%253d", "%3d"));
        embedCode = HttpUtility.HtmlDecode(embedCode);

        var parameters = HttpUtility.ParseQueryString(embedCode);
        Item mediaItem;
        Item accountItem;

        // Both the media item and its account must resolve, or the node is left untouched.
        if ((mediaItem = this.FindMediaItem(parameters)) == null
            || (accountItem = AccountManager.GetAccountItemForDescendant(mediaItem)) == null)
        {
          LogHelper.Error("Brightcove Migration is failed. Media Item or Account Item cannot be found ", this);
          return;
        }

        PlayerProperties playerProperties = this.GetPlayerProperties(mediaItem, accountItem, parameters);

        var markupWrapper = new MediaGenerateMarkupArgs
                              {
                                AccountItem = accountItem,
                                MarkupType = type,
                                MediaItem = mediaItem,
                                Properties = playerProperties
                              };

        MediaGenerateMarkupPipeline.Run(markupWrapper);

        var newNode = new HtmlDocument();

        newNode.LoadHtml(markupWrapper.Result.Html);

        // Only the attributes are replaced: the node keeps its tag name and children, and takes
        // the attributes of the first element of the generated markup.
        node.Attributes.RemoveAll();
        foreach (HtmlAttribute attr in newNode.DocumentNode.FirstChild.Attributes)
        {
          node.Attributes.Add(attr);
        }

        var job = Sitecore.Context.Job;
        if (job != null)
        {
          // Progress counts only nodes that were actually rewritten.
          job.Status.Processed++;
          job.Status.Messages.Add($"Status: Migration is Running for the Media Item '{mediaItem.Name}'. Processed: {job.Status.Processed}.");
        }
      }
      catch (Exception ex)
      {
        LogHelper.Error("Brightcove migration failed.", this, ex);
      }
    }

    /// <summary>
    /// The find media item.
    /// </summary>
    /// <param name="parameters">
    /// The parameter.
    /// </param>
    /// <returns>
    /// The <see cref="Item"/>.
    /// </returns>
    protected virtual Item FindMediaItem(NameValueCollection parameters)
    {
      string id = this.GetId(parameters);
      if (id != null)
      {
        return this.FindMediaItem("ID", id);
      }

      return null;
    }

    /// <summary>
    /// The find media item by field value.
    /// </summary>
    /// <param name="fieldName">
    /// The field name.
    /// </param>
    /// <param name="fieldValue">
    /// The field value.
    /// </param>
    /// <returns>
    /// The <see cref="Item"/>.
    /// </returns>
    protected virtual Item FindMediaItem(string fieldName, string fieldValue)
    {
      // Searches the index first and falls back to an axes query when no index result is found.
      Item accountRoot = AccountManager.GetAccountsRoot(Sitecore.Context.ContentDatabase);
      var searchResult = this.GetSearchResult<SearchResult>(
        MediaFramework.Brightcove.Constants.IndexName,
        accountRoot,
        i => (i.TemplateId == TemplateIDs.Playlist || i.TemplateId == TemplateIDs.Video)
             && i.Id == fieldValue);

      if (searchResult != null)
      {
        return searchResult.GetItem();
      }

      // try to find through Axes
      Item item =
        accountRoot.Axes.SelectSingleItem(
          string.Format(
            ".//*[(@@templateid='{0}' or @@templateid='{1}') and @{2}='{3}']",
            TemplateIDs.Video,
            TemplateIDs.Playlist,
            fieldName,
            fieldValue));

      if (item == null)
      {
        LogHelper.Warn(string.Format("Media item with {0} = '{1}' cannot be found", fieldName, fieldValue), this);
      }

      return item;
    }


    /// <summary>
    /// The get player properties.
    /// </summary>
    /// <param name="mediaItem">
    /// The media item.
    /// </param>
    /// <param name="account">
    /// The account.
    /// </param>
    /// <param name="properties">
    /// The properties.
    /// </param>
    /// <returns>
    /// The <see cref="PlayerProperties"/>.
    /// </returns>
    protected virtual PlayerProperties GetPlayerProperties(
      Item mediaItem,
      Item account,
      NameValueCollection properties)
    {
      return new PlayerProperties
               {
                 Height = this.GetSizeParameters(properties, Constants.StringValues.Video.Height, MediaFrameworkContext.DefaultPlayerSize.Height),
                 Width = this.GetSizeParameters(properties, Constants.StringValues.Video.Width, MediaFrameworkContext.DefaultPlayerSize.Width),
                 ItemId = mediaItem.ID,
                 PlayerId = this.GetPlayerId(mediaItem.Database, properties.Get(Constants.StringValues.Video.PlayerID)),
               };
    }

    /// <summary>
    /// The get search result.
    /// </summary>
    /// <param name="indexName">
    /// The index name.
    /// </param>
    /// <param name="accountItem">
    /// The account item.
    /// </param>
    /// <param name="selector">
    /// The selector.
    /// </param>
    /// <typeparam name="TSearchResult">
    /// The search result type
    /// </typeparam>
    /// <returns>
    /// The <see cref="TSearchResult"/>.
    /// </returns>
    protected virtual TSearchResult GetSearchResult<TSearchResult>(
      string indexName,
      Item accountItem,
      Expression<Func<TSearchResult, bool>> selector) where TSearchResult : Sitecore.ContentSearch.SearchTypes.SearchResultItem, new()
    {
      try
      {
        // Restricts the search to descendants of the given item.
        var findFilter = ContentSearchUtil.GetAncestorFilter<TSearchResult>(accountItem);

        return ContentSearchUtil.FindOne(indexName, findFilter.And(selector));
      }
      catch (Exception)
      {
        LogHelper.Warn(string.Format("Search Media item is failed. Please, try to rebuild the MediaFramework index"), this);
        return null;
      }
    }

    /// <summary>
    /// The get player Id from Sitecore.
    /// </summary>
    /// <param name="database">
    /// The database.
    /// </param>
    /// <param name="playerId">
    /// The player id.
    /// </param>
    /// <returns>
    /// The <see cref="ID"/>.
    /// </returns>
    /// <exception cref="Exception">
    /// Throws exception if the player is not found
    /// </exception>
    protected virtual ID GetPlayerId(Database database, string playerId)
    {
      // Walks every descendant of the accounts root; this grows with the number of items under the
      // accounts root.
      Item accountRoot = AccountManager.GetAccountsRoot(Sitecore.Context.ContentDatabase ?? Sitecore.Context.Database);
      Item playerItem = accountRoot.GetDescendants(ChildListOptions.SkipSorting).FirstOrDefault(it => it.TemplateID == TemplateIDs.Player && it[MediaFramework.Brightcove.FieldIDs.Player.Id] == playerId);

      if (playerItem == null || string.IsNullOrEmpty(playerItem[MediaFramework.Brightcove.FieldIDs.Player.Id]))
      {
        throw new MediaFrameworkException(string.Format("Player with id '{0}' is not found", playerId));
      }

      return playerItem.ID;
    }

    /// <summary>
    /// The get id.
    /// </summary>
    /// <param name="parameters">
    /// The parameters.
    /// </param>
    /// <returns>
    /// The <see cref="string"/>.
    /// </returns>
    /// <exception cref="Exception">
    /// Returns exception if media Id is not defined
    /// </exception>
    protected virtual string GetId(NameValueCollection parameters)
    {
      var id = parameters.Get(Constants.StringValues.Video.VideoId);
      // A missing video id or "0" means a playlist embed, so the playlist ids are used instead.
      if (string.IsNullOrEmpty(id) || id.Equals("0"))
      {
        id = parameters.Get("PlaylistIdsAsString");
        if (string.IsNullOrEmpty(id))
        {
          throw new MediaFrameworkException("Media Id is not defined");
        }
      }

      return id;
    }

    /// <summary>
    /// Gets the size parameters.
    /// </summary>
    /// <param name="properties">All rendering properties.</param>
    /// <param name="key">Desired key.</param>
    /// <param name="defaultValue">Default value if smth went wrong or property does not exist.</param>
    /// <returns>Value for the specified key.</returns>
    protected virtual int GetSizeParameters(NameValueCollection properties, string key, int defaultValue)
    {
      // Non-numeric or missing sizes fall back to the supplied default.
      int result;

      if (int.TryParse(properties.Get(key), out result))
      {
        return result;
      }

      LogHelper.Warn(string.Format("Property {0} is not defined. Default value is used: {1}", key, defaultValue), this);
      return defaultValue;
    }
  }
}
