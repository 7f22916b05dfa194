/*
 * Extends the standard delete-items client pipeline with module steps. PreExecute resolves the
 * selected IDs to real items and passes players, labels and media elements to their managers'
 * Delete methods. It also clears the references between labels and assets, and it only logs
 * failures. Confirm builds the confirmation text with shadow, sub-item and type-specific notes,
 * then waits for the user's yes or no on a postback.
 */
namespace Sitecore.Ooyala.Pipelines
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Configuration;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Data.Proxies;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Ooyala.Labels;
  using Sitecore.Ooyala.MediaContent;
  using Sitecore.Ooyala.MediaPlayers;
  using Sitecore.Shell.Framework.Pipelines;
  using Sitecore.Tasks;
  using Sitecore.Text;
  using Sitecore.Web.UI.Sheer;

  public class DeleteItems : Shell.Framework.Pipelines.DeleteItems
  {
    #region Public methods

    public virtual void PreExecute(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      // Items are resolved once, before any deletion, as the real items behind proxies. IDs that
      // no longer resolve are dropped.
      var items_before_proccessing = GetItems(args);

      Context.ClientPage.Modified = false;
      using (new TaskContext("DeleteItems pipeline"))
      {
        // A failure on one item ends the loop for all the items after it. The catch below logs it
        // at info level and does not rethrow, so the pipeline goes on.
        try
        {
          foreach (Item item in items_before_proccessing)
          {
            if (item.TemplateID == Templates.Player.TemplateID)
            {
              MediaPlayerManager.Delete(item);
            }
            else if (item.TemplateID == Templates.Label.TemplateID)
            {
              // The label is deleted first and its ID is then removed from every asset's label
              // list. After that, the label and its parent are passed on so their asset arrays can
              // be cleaned.
              LabelManager.Delete(item);
              LabelManager.RemoveLabelIdFromLabelListForAllAssets(item);
              LabelManager.RemoveExtraAssetsInAssetArrey(new[] {item, item.Parent});
            }
            else if (item.Template.BaseTemplates.Any(templ => templ.ID == Templates.MediaElement.TemplateID))
            {
              // The asset is removed from every label's asset list before it is deleted.
              LabelManager.RemoveAssetIdFromAssetListForAllLabels(item);
              MediaContentManager.Delete(item);
            }
          }
        }
        catch (Exception ex)
        {
          Log.Info("Deleting of Ooyala element failed. En Exception is: " + ex.Message, this);
        }
      }
    }

    public override void Confirm(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      // Confirm runs twice. The first time there is no result, so it shows the dialog and waits.
      // On the postback, "yes" clears the result and lets the pipeline continue, and "no" aborts
      // the delete.
      switch (args.Result)
      {
        case "yes":
          args.Result = string.Empty;
          return;

        case "no":
          args.AbortPipeline();
          return;
      }

      Database database = GetDatabase(args);
      var list = new ListString(args.Parameters["items"]);
      string shadowsMessage = string.Empty;
      string subitemsMessage = string.Empty;
      if (HasShadows(list, database))
      {
        shadowsMessage = list.Count == 1
                 ? "\n\nThis item also occurs in other locations. If you delete it,\nit will also be deleted in the other locations."
                 : "\n\nOne or more items also occur in other locations.\nIf you delete these items,\nthey will also be deleted in the other locations.";
      }

      // Only a single selection gets a type-specific note and a sub-item warning. A multiple
      // selection shows just the count and the shadows message.
      if (list.Count == 1)
      {
        Item item = GetItem(database, list);
        string typeSpecificMessage = string.Empty;

        if (item.TemplateID == Templates.Video.TemplateID)
        {
          typeSpecificMessage = Translate.Text("The video will be deleted from Ooyala and permanently deleted from Sitecore.");
        }
        else if (item.TemplateID == Templates.Channel.TemplateID)
        {
          typeSpecificMessage = Translate.Text("The channel will be deleted from Ooyala and permanently deleted from Sitecore.");
        }
        else if (item.TemplateID == Templates.Player.TemplateID)
        {
          typeSpecificMessage = Translate.Text("The player will be deleted from Ooyala and permanently deleted from Sitecore.");
        }
        else if (item.TemplateID == Templates.Label.TemplateID)
        {
          typeSpecificMessage = Translate.Text("The lable will be deleted from Ooyala and permanently deleted from Sitecore.");
        }

        if (item.HasChildren)
        {
          subitemsMessage = "\n\nThis item has sub-items which will also be deleted if you delete this item.";
        }

        // The sub-item text ({2}) comes before the shadows text ({1}), and a blank line separates
        // them from the type note ({3}).
        Context.ClientPage.ClientResponse.Confirm(Translate.Text("Are you sure you want to delete \"{0}\"?{2}{1}\n\n{3}", item.DisplayName,
                                                                 Translate.Text(shadowsMessage), Translate.Text(subitemsMessage), typeSpecificMessage));
      }
      else
      {
        Context.ClientPage.ClientResponse.Confirm(Translate.Text("Are you sure you want to delete these {0} items?{1}", list.Count, Translate.Text(shadowsMessage)));
      }

      args.WaitForPostBack();
    }

    #endregion

    #region Private methods

    private static IEnumerable<Item> GetItems(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      Database database = GetDatabase(args);
      var list = new ListString(args.Parameters["items"]);
      var value = list.Select(id => database.GetItem(id)).Where(item => !(item == null)).Select(item => MapToRealItem(item)).ToList();

      return Assert.ResultNotNull(value);
    }

    private static Database GetDatabase(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      Database db = Factory.GetDatabase(args.Parameters["database"]);
      Assert.IsNotNull(db, typeof(Database), "Name: {0}", args.Parameters["database"]);

      return Assert.ResultNotNull(db);
    }

    private static Item MapToRealItem(Item item)
    {
      Assert.ArgumentNotNull(item, "item");

      return ProxyManager.GetRealItem(item, false);
    }

    private static bool HasShadows(IEnumerable<string> list, Database database)
    {
      Assert.ArgumentNotNull(list, "list");
      Assert.ArgumentNotNull(database, "database");

      // An item counts as shadowed if it is virtual or if its data manager reports shadows. IDs
      // that don't resolve are ignored.
      return list.Select(database.GetItem).Any(item => item != null && (item.RuntimeSettings.IsVirtual || item.Database.DataManager.HasShadows(item)));
    }

    private static Item GetItem(Database database, ListString list)
    {
      Assert.ArgumentNotNull(database, "database");
      Assert.ArgumentNotNull(list, "list");

      // Only the first ID is read, since Confirm calls this only when the list holds exactly one.
      Item item = database.GetItem(list[0]);
      Assert.IsNotNull(item, typeof(Item), "ID: {0}", list[0]);

      return Assert.ResultNotNull(item);
    }

    #endregion
  }
}
