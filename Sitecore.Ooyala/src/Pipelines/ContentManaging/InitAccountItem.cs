/*
 * Prepares the account item for a content-managing run. It loads the item from the master database
 * when the args don't already hold it, records the item's stored key and secret as the previous
 * credentials, and validates the new key and secret. Each outcome is added to the job's status
 * messages. A missing item or a failed validation aborts the pipeline, and any exception is logged
 * and rethrown as a module exception.
 */
namespace Sitecore.Ooyala.Pipelines.ContentManaging
{
  using System;
  using Sitecore.Ooyala.Exceptions;
  using Sitecore.Data;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Ooyala.Enum;
  using Sitecore.Ooyala.Manager.Helpers;
  using Sitecore.Ooyala.Validators;

  public class InitAccountItem : ContentManagingProcessorBase
  {
    public override void Process(ContentManagingArgs args)
    {
      Assert.ArgumentNotNull(args, "InitAccountItem.args");
      Assert.ArgumentNotNull(args.ApiSecret, "InitAccountItem.args.ApiSecret");
      Assert.ArgumentNotNull(args.ApiKey, "InitAccountItem.args.ApiKey");

      args.Job.Status.Messages.Add(Translate.Text("Initializing Account Item is in process."));

      try
      {
        if (args.AccountItem == null)
        {
          if ((args.AccountItem = Database.Master.GetItem(args.AccountItemId)) == null)
          {
            args.Job.Status.Messages.Add(Translate.Text("Error: Account item doesn't exist!"));
            args.AbortPipeline();

            return;
          }
        }

        // The stored values are kept so a later step can compare them with the new ones and choose
        // between a load and a sync.
        args.PrevApiKey = args.AccountItem[Templates.Account.ApiKey];
        args.PrevApiSecret = args.AccountItem[Templates.Account.ApiSecret];

        // Starts as CredentialsAreEmpty because an empty key or secret short-circuits before the
        // validator runs, so that status is the one reported; otherwise the validator's result
        // replaces it.
        var validateAccountStatus = ValidateAccountStatus.CredentialsAreEmpty;
        if (string.IsNullOrEmpty(args.ApiKey) ||
          string.IsNullOrEmpty(args.ApiSecret) ||
          (validateAccountStatus = AccountItemValidator.ValidateAccount(args.ApiKey, args.ApiSecret, args.AccountItem.ID)) !=
          ValidateAccountStatus.Success)
        {
          string message = Helper.GetEnumDescription(validateAccountStatus);

          args.Job.Status.Messages.Add(message);
          args.Job.Status.Failed = true;
          args.AbortPipeline();

          return;
        }

        args.Job.Status.Messages.Add(Translate.Text("Initializing Account Item passed with success!"));
      }
      catch (Exception ex)
      {
        args.Job.Status.Messages.Add(Translate.Text("Initializing Account Item failed!"));
        Log.Error(
          string.Format("Sitecore.Ooyala module:    ***    InitAccountItem process failed. An Exception is: {0}", ex), this);
        throw new OoyalaModuleException("InitAccountItem process failed");
      }
    }
  }
}
