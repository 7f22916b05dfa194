/*
 * Goes through every saved item that resolves in the content database and belongs to an account
 * with credentials set. Players, labels and media elements among them are passed to their
 * managers' Edit methods. Other items, and items under an account with empty credentials, are
 * saved without these edits.
 */
namespace Sitecore.Ooyala.Pipelines
{
  using System;
  using System.Linq;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Ooyala.Manager.Helpers;
  using Sitecore.Ooyala.Labels;
  using Sitecore.Ooyala.MediaContent;
  using Sitecore.Ooyala.MediaPlayers;
  using Sitecore.Ooyala.Validators;
  using Sitecore.Pipelines.Save;
  using Sitecore.Workflows;
  using SaveArgs = Sitecore.Pipelines.Save.SaveArgs;

  public class SaveItems
  {
    public void Process(SaveArgs args)
    {
      foreach (SaveArgs.SaveItem saveItem in args.Items)
      {
        Item item = Context.ContentDatabase.Items[saveItem.ID, saveItem.Language, saveItem.Version];
        if (item != null)
        {
          Item accountItem = AccountHelper.GetAccountItem(item);
          if (accountItem != null && !AccountItemValidator.AreEmptyCredentials(accountItem))
          {
            if (item.TemplateID == Templates.Player.TemplateID)
            {
              MediaPlayerManager.Edit(item);
            }
            else if (item.TemplateID == Templates.Label.TemplateID)
            {
              LabelManager.Edit(item);
            }
            else if (item.Template.BaseTemplates.Any(templ => templ.ID == Templates.MediaElement.TemplateID))
            {
              MediaContentManager.Edit(item);
            }
          }
        }
      }
    }
  }
}
