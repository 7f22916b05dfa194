/*
 * Creates a new item from the user's dialog choice in two client-pipeline steps. Execute parses
 * the dialog result as an ID, a comma and the new name, then checks that the parent exists and
 * that the user may create items under it. It adds the item through workflow from either a
 * template or a branch and stores the new item's ID and language in the parameters. PostExecute
 * reads those values back and passes the new item to ItemHelper.CreateItem, so it does nothing
 * unless Execute has run first.
 */
namespace Sitecore.Ooyala.Pipelines
{
  using System;
  using Sitecore.Configuration;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Ooyala.Helpers;
  using Sitecore.Web.UI.Sheer;

  public class CreateItems : Sitecore.Shell.Framework.Pipelines.AddFromTemplate
  {
    #region Public methods

    public void Execute(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      if (args.HasResult)
      {
        // The result is split at the first comma, so "abc,My Video" gives the ID "abc" and the
        // name "My Video". Any later commas stay in the name.
        int pos = args.Result.IndexOf(',');
        Assert.IsTrue(pos >= 0, "Invalid return value from dialog");

        string chosenItemId = StringUtil.Left(args.Result, pos);
        string name = StringUtil.Mid(args.Result, pos + 1);
        Database db = Factory.GetDatabase(args.Parameters["database"]);
        string parentId = args.Parameters["id"];
        string parentLanguage = args.Parameters["language"];
        Item currentParentItem = db.Items[parentId, Language.Parse(parentLanguage)];

        if (currentParentItem == null)
        {
          SheerResponse.Alert("Parent item not found.");

          args.AbortPipeline();
          return;
        }

        if (!currentParentItem.Access.CanCreate())
        {
          SheerResponse.Alert("You do not have permission to create items here.");

          args.AbortPipeline();
          return;
        }

        Item item = db.GetItem(chosenItemId);
        if (item == null)
        {
          SheerResponse.Alert("Item not found.");

          args.AbortPipeline();
          return;
        }

        Shell.Framework.History.Template = item.ID.ToString();

        // Items built on the template template are added as templates. Any other chosen item is
        // treated as a branch.
        if (item.TemplateID == TemplateIDs.Template)
        {
          Log.Audit(this, "Add from template: {0}", new[] {AuditFormatter.FormatItem(item)});
          var template = (TemplateItem) item;
          Item newItem = Context.Workflow.AddItem(name, template, currentParentItem);

          // These parameters connect the two steps: PostExecute finds the new item by this ID and
          // language.
          args.Parameters["resultId"] = newItem.ID.ToString();
          args.Parameters["language"] = newItem.Language.ToString();
        }
        else
        {
          Log.Audit(this, "Add from master: {0}", new[] {AuditFormatter.FormatItem(item)});
          var branch = (BranchItem) item;
          Item newItem = Context.Workflow.AddItem(name, branch, currentParentItem);

          args.Parameters["resultId"] = newItem.ID.ToString();
          args.Parameters["language"] = newItem.Language.ToString();
        }
      }
    }

    public void PostExecute(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");

      Database db = Factory.GetDatabase(args.Parameters["database"]);
      string id = args.Parameters["resultId"];
      string language = args.Parameters["language"];

      // Execute sets these values only when the dialog returned a result, so their absence means
      // there is nothing to finish.
      if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(language))
      {
        return;
      }

      Item newItem = db.Items[id, Language.Parse(language)];
      if (newItem == null)
      {
        SheerResponse.Alert("Item not found.");

        args.AbortPipeline();
        return;
      }

      ItemHelper.CreateItem(newItem);
    }

    #endregion
  }
}
