/*
 * Content-loading step that records the account item's current API key and secret in PrevApiKey
 * and PrevApiSecret, then deletes every child of the account item. The credentials are read before
 * any deletion, even when the account has no children. On any exception it adds a job message,
 * aborts the pipeline, logs the exception and throws an OoyalaModuleException.
 */
using System;
using Sitecore.Ooyala.Exceptions;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentLoading
{
    using Diagnostics;
    using Sitecore.Globalization;

    public class DeleteExistingMediaContent : ContentLoadingProcessorBase
    {
        public override void Process(ContentLoadingArgs args)
        {
            Assert.ArgumentNotNull(args, "DeleteExistingMediaContent.args");
            Assert.ArgumentNotNull(args.AccountItem, "DeleteExistingMediaContent.args.AccountItem");
            try
            {
                args.PrevApiKey = args.AccountItem[Templates.Account.ApiKey];
                args.PrevApiSecret = args.AccountItem[Templates.Account.ApiSecret];

                if (args.AccountItem.HasChildren)
                {
                    args.Job.Status.Messages.Add(Translate.Text("Deleting existing media content passed with success!"));
                    // This removes all children, including any 'Media Content' or 'Labels List'
                    // folder made by the root-creation steps.
                    args.AccountItem.DeleteChildren();
                    args.Job.Status.Messages.Add(Translate.Text("Deleting existing media content passed with success!"));
                }
            }
            catch (Exception e)
            {
                args.Job.Status.Messages.Add(Translate.Text("Deleting existing media content failed!"));
                args.AbortPipeline();
                Log.Error(string.Format("Sitecore.Ooyala module:    ***    DeleteExistingMediaContent process failed. An Exception is: {0}", e), this);
                throw new OoyalaModuleException("DeleteExistingMediaContent process failed");
            }
        }
    }
}
