/*
 * Converts old media renderings in a layout field into the new rendering, one device at a time,
 * for each device under the layout devices folder in the master database. For each old rendering,
 * the Embed value of its data source is used to find the migrated media item. That item's player
 * and account must resolve, and the rendering's own parameters must supply Width and Height. The
 * matching r element in the layout XML then gets the new data source, rendering ID and player
 * parameters, and its serialized text is substituted into the field value. SearchNewMedia relies
 * on Search over the index and falls back to a fast query.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using RestSharp.Contrib;
using Sitecore.Collections;
using Sitecore.ContentSearch.SearchTypes;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Utils = Sitecore.Integration.Common.Utils;
using Sitecore.Layouts;
using Sitecore.MediaFramework.Account;
using Sitecore.MediaFramework.Diagnostics;
using Sitecore.MediaFramework.Indexing;
using Sitecore.MediaFramework.Ooyala.Indexing.Entities;
using Sitecore.MediaFramework.Players;
using Sitecore.MediaFramework.Utilities;

namespace Sitecore.MediaFramework.Ooyala.Migration.Migrators
{
  public class RenderingsMigrator : Migrator
  {
    public override void MigrateField(Field field)
    {
      Database database = Database.GetDatabase("master");
      ChildList devices = database.GetItem("/sitecore/layout/Devices").Children;
      foreach (Item device in devices)
      {
        RenderingReference[] refs = field.Item.Visualization.GetRenderings((DeviceItem)device, true);
        // Each device pass starts from the field's current value and ends by writing it back, even
        // when no rendering on that device changed.
        String newValue = field.Value;
        foreach (RenderingReference rendering in refs)
        {
          if (rendering.RenderingID.ToString() == ItemIDs.OldRendering.ToString())
          {
            // Each failed check below logs and skips only this rendering, leaving its XML element
            // untouched.
            if (String.IsNullOrEmpty(rendering.Settings.DataSource))
            {
              LogHelper.Error("Data Source is not specified at old renderind. Rendering UID: " + rendering.UniqueId, this);
              continue;
            }
            Item dataSource = database.GetItem(rendering.Settings.DataSource);

            if (dataSource == null)
            {
              LogHelper.Error("Item does not exist: " + rendering.Settings.DataSource, this);
              continue;
            }

            String embed = dataSource["Embed"];
            Item newMediaItem = this.SearchNewMedia(embed);
            if (newMediaItem != null)
            {
              String mediaID = newMediaItem.ID.ToString();
              // The account item only has to exist; a media item without one is not migrated.
              Item account = AccountManager.GetAccountItemForDescendant(newMediaItem);
              if (account == null)
              {
                LogHelper.Error("Account Item could not be resolved", this);
                continue;
              }

              NameValueCollection playerParams = HttpUtility.ParseQueryString(rendering.Settings.Parameters);

              ID playerId;
              // If the media item's Player field is not a valid ID, player stays null and this
              // rendering is skipped.
              Item player = ID.TryParse(newMediaItem[FieldIDs.MediaElement.Player], out playerId) ? database.GetItem(playerId) : null;
              if (player == null)
              {
                LogHelper.Error("Player item does not exist:" + playerId, this);
                continue;
              }

              int width;
              // Width and Height must both parse as integers; e.g. Width=640&Height=360&autoplay=1
              // gives 640 and 360, and after both keys are removed only autoplay=1 is carried
              // over.
              if (!Int32.TryParse(playerParams["Width"], out width))
              {
                LogHelper.Error(String.Format("Old renderings's width is not specified or uncorrect. Rendering UID: {0}", rendering.UniqueId), this);
                continue;
              }

              int height;
              if (!Int32.TryParse(playerParams["Height"], out height))
              {
                LogHelper.Error(String.Format("Old renderings's height is not specified or uncorrect. Rendering UID: {0}", rendering.UniqueId), this);
                continue;
              }

              String playerProperties = this.InitParameters(newMediaItem, embed, width, height, player.ID);

              playerParams.Remove("Width");
              playerParams.Remove("Height");

              // The text is parsed again for every migrated rendering because earlier replacements
              // in this pass have changed it.
              XDocument xDoc = XDocument.Parse(newValue);
              var renderingElement = xDoc.Descendants("r").Where(c => (String)c.Attribute("uid") == rendering.UniqueId).FirstOrDefault();
              if (renderingElement != null)
              {
                // Serializing a single element adds xmlns declarations for the s and p prefixes it
                // inherits from its ancestors; removing them makes the text match the raw field so
                // the string Replace can find it.
                string oldElementText = renderingElement.ToString()
                  .Replace(" xmlns:s=\"s\"", String.Empty)
                  .Replace(" xmlns:p=\"p\"", String.Empty);
                renderingElement.Attribute(XName.Get("ds", "s")).SetValue(mediaID);
                renderingElement.Attribute(XName.Get("id", "s")).SetValue(ItemIDs.NewRendering.ToString());
                // The new par value is the player properties, then "&" and any remaining old
                // parameters, e.g. the properties followed by &autoplay=1; with no leftovers
                // nothing is appended.
                renderingElement.Attribute(XName.Get("par", "s")).SetValue(playerProperties + (!String.IsNullOrEmpty(playerParams.ToString()) ? "&" + playerParams : String.Empty));
                string newElementText = renderingElement.ToString()
                  .Replace(" xmlns:s=\"s\"", String.Empty)
                  .Replace(" xmlns:p=\"p\"", String.Empty);
                newValue = newValue.Replace(oldElementText, newElementText);
              }
            }
          }
        }

        field.Item.Editing.BeginEdit();
        field.SetValue(newValue, true);
        field.Item.Editing.EndEdit();
      }
    }

    /// <summary>
    /// Only width, height and player ID go into the parameter string, which is produced by
    /// PlayerProperties.ToString.
    /// </summary>
    protected virtual String InitParameters(Item mediaItem, String mediaID, int width, int height, ID playerId)
    {
      var props = new PlayerProperties
      {
        Width = width,
        Height = height,
        PlayerId = playerId
      };

      return props.ToString();
    }

    /// <summary>
    /// Returns every hit in the Ooyala index that lies under the media framework root, has one of
    /// the allowed templates and satisfies the selector.
    /// </summary>
    protected virtual List<T> Search<T>(List<ID> allovedTemplates,
      Expression<Func<T, bool>> selector)
      where T : SearchResultItem, new()
    {
      var ancestorFilter = Utils.ContentSearchUtil.GetAncestorFilter<T>(this.mfRoot, allovedTemplates);
      var predicate = ContentSearch.Linq.Utilities.PredicateBuilder.And(ancestorFilter, selector);

      return Utils.ContentSearchUtil.FindAll(Sitecore.MediaFramework.Ooyala.Constants.IndexName, predicate);
    }

    protected virtual Item SearchNewMedia(String mediaId)
    {
      // The index lookup compares against the embed code with hyphens turned into spaces, e.g.
      // ab-cd becomes ab cd, while the fast-query fallback uses the original value; either path
      // may return null.
      string indexedEmbed = mediaId.Replace('-', ' ');
      var assets = this.Search<AssetSearchResult>(new List<ID> { TemplateIDs.Video, TemplateIDs.Channel }, i => i.EmbedCode == indexedEmbed);
      Item assetItem;
      if (assets.Count > 0)
      {
        assetItem = assets[0].GetItem();
      }
      else
      {
        string query = String.Format("fast:{0}//*[(@@templateid = '{1}' or @@templateid = '{2}') and @EmbedCode = '{3}']", this.mfRoot.Paths.FullPath, TemplateIDs.Video, TemplateIDs.Channel, mediaId);
        assetItem = this.database.SelectSingleItem(query);
      }
      return assetItem;
    }
  }
}
