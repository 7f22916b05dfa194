/*
 * Writes the API key and secret from the arguments into the account item's fields inside an edit
 * session. Unlike the other loading processors it does not rethrow. On failure it cancels the
 * edit, marks the job as failed and aborts the pipeline, so later processors do not run.
 */
using System;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading
{
    /// <summary>
    /// UpdateAccountCredentials processor class
    /// </summary>
    public class UpdateAccountCredentials : ContentLoadingProcessorBase
    {
        /// <summary>
        /// Saves Account Credentials if they have been changed
        /// </summary>
        /// <param name="args">Content loading arguments</param>
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "UpdateAccountCredentials.args");
            Assert.ArgumentNotNull(args.AccountItem, "UpdateAccountCredentials.args.AccountItem");
            Assert.ArgumentNotNull(args.ApiKey, "UpdateAccountCredentials.args.ApiKey");
            Assert.ArgumentNotNull(args.ApiSecret, "UpdateAccountCredentials.args.ApiSecret");

            args.Job.Status.Messages.Add(Translate.Text("Updating Account Credentials"));

            try
            {
                // BeginEdit must come before the field writes, and EndEdit commits both values
                // together. The catch calls CancelEdit so that a half-written edit is discarded.
                args.AccountItem.Editing.BeginEdit();
                args.AccountItem[Templates.Account.ApiKey] = args.ApiKey;
                args.AccountItem[Templates.Account.ApiSecret] = args.ApiSecret;
                args.AccountItem.Editing.EndEdit();

                args.Job.Status.Messages.Add(Translate.Text("Updating Account Credentials passed with success!"));
            }
            catch (Exception)
            {
                args.Job.Status.Messages.Add(Translate.Text("Initializing Account Item failed!"));

                // A failed status also lets ContentManagingPipeline.Run start a new job for this
                // account, even while this one is still alive.
                args.Job.Status.Failed = true;
                args.AccountItem.Editing.CancelEdit();

                args.AbortPipeline();
            }
        }
    }
}
