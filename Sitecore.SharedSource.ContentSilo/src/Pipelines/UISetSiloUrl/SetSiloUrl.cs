/*
 * Client pipeline steps for setting a silo item's URL by hand. CheckPermissions requires rename
 * rights. GetNewName prompts for the URL across postbacks and stores the accepted value in the
 * page's server properties under "Name". Execute reads that value and registers it as a manual
 * URL, so GetNewName must run before Execute. The item comes from the "database" and "id" pipeline
 * parameters.
 */
using System;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Pipelines;
using Sitecore.SharedSource.ContentSilo.Managers;
using Sitecore.Shell.Framework.Pipelines;
using Sitecore.Web.UI.Sheer;

namespace Sitecore.SharedSource.ContentSilo.Pipelines.UISetSiloUrl
{
  public class SetSiloUrl : ItemOperation
  {
    // Methods
    public void CheckPermissions(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      // The checks run only when CheckModified returns true.
      if (SheerResponse.CheckModified())
      {
        Item item = GetItem(args);
        if (item == null)
        {
          this.HandleItemNotFound(args);
        }
        else if (!item.Access.CanRename())
        {
          Context.ClientPage.ClientResponse.Alert(Translate.Text("You do not have permission to rename \"{0}\".", new object[] { item.DisplayName }));
          args.AbortPipeline();
        }
      }
    }

    public void Execute(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      string url = StringUtil.GetString(Context.ClientPage.ServerProperties["Name"]);
      // Empty, "null" or "undefined" are treated as no input, and nothing is written.
      if (!string.IsNullOrEmpty(url) && (url != "null") && (url != "undefined"))
      {
        var item = GetItem(args);

        if (item == null)
        {
          this.HandleItemNotFound(args);
          return;
        }

        // Rename rights gate URL changes as well as name changes.
        if (item.Access.CanRename())
        {
          Log.Audit(this, "Silo Url Set on item : {0} to {1}", new string[] { Diagnostics.AuditFormatter.FormatItem(item), url });

          item.RegisterUrl(url);

          Context.ClientPage.SendMessage(this, "item:refresh");
        }
        else
        {
          Context.ClientPage.ClientResponse.Alert(Translate.Text("You do not have permission to change urls for item \"{0}\".", new object[] { item.DisplayName }));
          args.AbortPipeline();
        }
      }
    }

    private static Item GetItem(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      var database = Factory.GetDatabase(args.Parameters["database"]);
      // Fails with an assertion if the database parameter names no database.
      Assert.IsNotNull(database, typeof(Data.Database), "Database: {0}", new object[] { args.Parameters["database"] });
      return database.GetItem(args.Parameters["id"]);
    }

    public void GetNewName(ClientPipelineArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      if (args.IsPostBack)
      {
        // Empty, "null" or "undefined" ends the pipeline without a change.
        if (String.IsNullOrEmpty(args.Result) || args.Result == "null" || args.Result == "undefined")
        {
          args.AbortPipeline();
          return;
        }

        // Whitespace-only input shows an alert and prompts again, this time with an empty default.
        if (args.Result.Trim().Length == 0)
        {
          Context.ClientPage.ClientResponse.Alert("The name cannot be blank.");
          Context.ClientPage.ClientResponse.Input("Enter a new URL for the silo item:", string.Empty, Config.UrlValidation, "'$Input' is not a valid URL.", Settings.MaxItemNameLength);
          args.WaitForPostBack();
          return;
        }

        // A URL already in the table, in any letter case, is rejected and prompted for again.
        if (SiloManager.SiloUrlExists(args.Result))
        {
          Context.ClientPage.ClientResponse.Alert("Such URL is already registered.");
          Context.ClientPage.ClientResponse.Input("Enter a new URL for the silo item:", string.Empty, Config.UrlValidation, "'$Input' is not a valid URL.", Settings.MaxItemNameLength);
          args.WaitForPostBack();
          return;
        }

        if (GetItem(args) == null)
        {
          this.HandleItemNotFound(args);
        }
        else
        {
          Context.ClientPage.ServerProperties["Name"] = args.Result;
          // Clearing IsPostBack lets the following step run as a fresh call instead of treating
          // this reply as its own.
          args.IsPostBack = false;
        }
      }
      else
      {
        var item = GetItem(args);

        if (item == null)
        {
          this.HandleItemNotFound(args);
          return;
        }
        // On the first call, prompts with the current URL (composed if none is stored), validated
        // by the configured pattern and capped at the item-name length setting.
        Context.ClientPage.ClientResponse.Input("Enter a new URL for the silo item:", item.GetSiloUrl(), Config.UrlValidation, "'$Input' is not a valid URL.", Settings.MaxItemNameLength);
        args.WaitForPostBack();
      }

    }

    private void HandleItemNotFound(ClientPipelineArgs args)
    {
      SheerResponse.Alert("Item not found.", new string[0]);
      args.AbortPipeline();
    }
  }
}
